using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Shell.Windows;

namespace SolmeLin.Program
{
    /// <summary>
    /// A tab of the main window showing a program in the editor of its type: a ladder program as
    /// text lines, with their outline below and its instruction list beside them; an SFC program
    /// as its chart; an FBD program in the FBD editor, its instruction list beside.
    /// </summary>
    public class MainTabDiagramItem : TabItem, IMainTabDiagramItem, IDisposable
    {
        private LadderDiagramModel diagram;
        private InstructionDiagramViewModel view;
        private TextLineDiagramViewModel textview;
        private TextLineOutlineViewModel outline;
        private SFCLadderViewModel sfcview;
        private FBDDiagramViewModel fbdview;

        public MainTabDiagramItem(LadderDiagramModel _diagram)
        {
            diagram = _diagram;
            Header = diagram.Name;
            switch (diagram.LadderType)
            {
                case LadderTypes.SFC:
                    sfcview = new SFCLadderViewModel(diagram.SFCLadder);
                    Content = sfcview;
                    break;
                case LadderTypes.FBD:
                    // The FBD editor (its context menu places and edits the blocks), the
                    // instruction list beside it.
                    view = new InstructionDiagramViewModel(diagram.Inst) { Width = 280 };
                    fbdview = new FBDDiagramViewModel { Core = diagram.FBD };
                    DockPanel fbdpanel = new DockPanel();
                    DockPanel.SetDock(view, System.Windows.Controls.Dock.Right);
                    fbdpanel.Children.Add(view);
                    fbdpanel.Children.Add(fbdview);
                    Content = fbdpanel;
                    break;
                default:
                    view = new InstructionDiagramViewModel(diagram.Inst) { Width = 280 };
                    textview = new TextLineDiagramViewModel { Core = diagram };
                    outline = new TextLineOutlineViewModel { Height = 120 };
                    textview.PropertyChanged += OnTextViewPropertyChanged;
                    UpdateOutline();
                    DockPanel panel = new DockPanel();
                    DockPanel.SetDock(view, System.Windows.Controls.Dock.Right);
                    DockPanel.SetDock(outline, System.Windows.Controls.Dock.Bottom);
                    panel.Children.Add(view);
                    panel.Children.Add(outline);
                    panel.Children.Add(textview);
                    Content = panel;
                    break;
            }
        }

        public ILadderDiagramModel Diagram { get { return diagram; } }

        /// <summary>
        /// Selects the unit's instruction, expanding its network first.
        /// </summary>
        public void Navigate(LadderUnitModel unit)
        {
            if (view == null) return;
            InstructionNetworkModel network = unit.Parent?.Inst;
            if (network != null && !network.IsExpand)
            {
                network.IsExpand = true;
                view.Update();
            }
            InstructionRowQuickInfo row = view.Items?.FirstOrDefault(r => r.Inst?.Inst?.ProtoType == unit);
            if (row != null)
                view.Navigate(row);
        }

        /// <summary>
        /// The outline follows the text lines: a line for each row of each network.
        /// </summary>
        private void OnTextViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Items")
                UpdateOutline();
        }

        private void UpdateOutline()
        {
            List<TextLineOutlineBaseInfo> rows = new List<TextLineOutlineBaseInfo>();
            foreach (LadderNetworkModel network in diagram.Children)
                for (int row = 0; row < network.RowCount; row++)
                    rows.Add(new TextLineOutlineBaseInfo(rows.Count, network, row));
            foreach (TextLineOutlineBaseInfo info in outline.Items.OfType<TextLineOutlineBaseInfo>().ToList())
                info.Dispose();
            outline.ItemsSource = rows;
        }

        /// <summary>
        /// Lets go of the program: each view lets go of what it shows.
        /// </summary>
        public void Dispose()
        {
            if (textview != null)
            {
                textview.PropertyChanged -= OnTextViewPropertyChanged;
                textview.Dispose();
                outline.Dispose();
            }
            sfcview?.Dispose();
            if (fbdview != null) fbdview.Core = null;
            view?.Dispose();
        }
    }
}
