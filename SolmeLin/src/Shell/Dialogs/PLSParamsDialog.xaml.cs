/*
 * Shows the segment table of one pulse parameter model in a grid, plots it, and saves it back.
 * Only one of the three model fields is set, so Count, Elements and the save step each dispatch to
 * that model. The constructors set that field and add matching grid columns before Initialize
 * binds the grid and builds the axis. Grid edits write text properties, and LoadFromDataGrid
 * parses them into numbers; only after a clean parse does the axis redraw or the model save. OK
 * clears the fields before Close, so the Dispose that OnClosed runs disposes a model only when the
 * dialog was closed some other way.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// Edits the segment table of a pulse parameter function (PLSR/DPLSR, EPLSR or PTO) in a
    /// grid, draws it as frequency over time, and writes it back into the code on OK.
    /// </summary>
    public partial class PLSParamsDialog : Window, IDisposable
    {
        private PLSRParamsModel plcore;
        private EPLSRParamsModel epcore;
        private PTOParamsModel ptcore;
        private PLSParamsAxis axis;
        private PLSParamsAxisContainer container;

        public PLSParamsDialog(PLSRParamsModel _core)
        {
            InitializeComponent();
            // An EPLSR model goes into epcore only and plcore stays null, so the "epcore ??
            // plcore" dispatches below reach it and the grid gets the extra Interval column.
            epcore = _core as EPLSRParamsModel;
            plcore = epcore == null ? _core : null;
            if (epcore != null)
                AddColumns(new[] { "Interval_S", "Freq_S", "Number_S" }, new[] { "Interval", "Frequency", "Pulses" });
            else
                AddColumns(new[] { "Freq_S", "Number_S" }, new[] { "Frequency", "Pulses" });
            Initialize();
        }

        public PLSParamsDialog(PTOParamsModel _core)
        {
            InitializeComponent();
            ptcore = _core;
            AddColumns(new[] { "FreqStart_S", "FreqEnd_S", "Number_S" }, new[] { "Start frequency", "End frequency", "Pulses" });
            Initialize();
        }

        public PLSRParamsModel PLCore { get { return plcore; } }
        public EPLSRParamsModel EPCore { get { return epcore; } }
        public PTOParamsModel PTCore { get { return ptcore; } }

        /// <summary>
        /// Count and Elements go to whichever model field is set, checking ptcore first, then
        /// epcore, then plcore.
        /// </summary>
        private int Count
        {
            get { return ptcore != null ? ptcore.Count : (epcore ?? plcore).Count; }
            set
            {
                if (ptcore != null) ptcore.Count = value;
                else (epcore ?? plcore).Count = value;
            }
        }

        private IEnumerable Elements
        {
            // The cast to IEnumerable lets the conditional join the element collections of the
            // different model types into one type.
            get { return ptcore != null ? ptcore.Elements : epcore != null ? (IEnumerable)epcore.Elements : plcore.Elements; }
        }

        /// <summary>
        /// The "#" column is read-only and bound to ID. Each other column binds to the text
        /// property named in paths and updates its source on every keystroke.
        /// </summary>
        private void AddColumns(string[] paths, string[] headers)
        {
            DG_Elements.Columns.Add(new DataGridTextColumn { Header = "#", Binding = new Binding("ID"), IsReadOnly = true });
            for (int i = 0; i < paths.Length; i++)
                DG_Elements.Columns.Add(new DataGridTextColumn { Header = headers[i], Binding = new Binding(paths[i]) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged } });
        }

        /// <summary>
        /// Must run after the model field is set, because the grid, the count box and the axis all
        /// read it.
        /// </summary>
        private void Initialize()
        {
            DG_Elements.ItemsSource = Elements;
            TB_Count.Text = Count.ToString();
            axis = new PLSParamsAxis(this);
            container = new PLSParamsAxisContainer(axis);
            BD_Axis.Child = container;
        }

        public void Dispose()
        {
            container?.Dispose();
            axis?.Dispose();
            plcore?.Dispose();
            epcore?.Dispose();
            ptcore?.Dispose();
            // Nulling the fields after disposing makes a second Dispose, such as the one from
            // OnClosed after an explicit call, skip the models.
            plcore = null;
            epcore = null;
            ptcore = null;
        }

        /// <summary>
        /// Takes the grid's texts into the numbers; false (with a message) when one is not a
        /// number in range.
        /// </summary>
        private bool LoadFromDataGrid()
        {
            // Each element parses its own grid texts. The first FormatException or
            // OverflowException stops the loop, so only the elements before the failing one have
            // been loaded.
            try
            {
                foreach (object element in Elements)
                {
                    if (element is PTOParamsElement) ((PTOParamsElement)element).LoadFromDataGrid();
                    else ((PLSRParamsElement)element).LoadFromDataGrid();
                }
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                App.IFParent?.ShowError(e.Message);
                return false;
            }
        }

        private void Redraw()
        {
            // The plot is updated only when every text parses, so a bad entry leaves the last good
            // drawing in place.
            if (LoadFromDataGrid()) axis.Update();
        }

        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // CellEditEnding fires before the edited value is committed. Queuing Redraw at
            // Background priority lets it run after the commit.
            Dispatcher.BeginInvoke(new Action(Redraw), DispatcherPriority.Background);
        }

        private void OnCountChanged(object sender, RoutedEventArgs e)
        {
            int count;
            // Text that is not an integer leaves Count unchanged. Either way the box is rewritten
            // from the model, so it always shows the value the model holds.
            if (Int32.TryParse(TB_Count.Text, out count))
                Count = count;
            TB_Count.Text = Count.ToString();
            Redraw();
        }

        private void OnCountKeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the count without leaving the box.
            if (e.Key == Key.Enter) OnCountChanged(sender, e);
        }

        private void OnEnsureClick(object sender, RoutedEventArgs e)
        {
            // A parse failure keeps the dialog open with the grid as typed.
            if (!LoadFromDataGrid()) return;
            if (ptcore != null) ptcore.SaveAndClose();
            else (epcore ?? plcore).SaveAndClose();
            // Cleared so that the Dispose run from OnClosed leaves the saved model alone.
            plcore = null;
            epcore = null;
            ptcore = null;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Every way of closing ends here, so Cancel and the window's own close button both
            // dispose the axis, the container and any unsaved model.
            Dispose();
        }
    }
}
