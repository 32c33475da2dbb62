/*
 * Runs an SFC chart editor as a WPF control over one SFCLadderModel. The constructor frames a
 * scroll viewer with a 40-pixel vertical ruler and a 24-pixel horizontal ruler. Inside the scroll
 * viewer a dashed grid lies under a zoomed canvas, which holds one view per unit plus the cursor,
 * the selection and two pop-ups. Model, comment-mode and zoom events create and dispose unit views
 * and refit every size through UpdateSize. Canvas mouse events turn pixels into clamped cells to
 * move the cursor, drag the selection, show hover pop-ups and open dialogs. Edits go through model
 * methods, and Dispose must undo the subscriptions the constructor makes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolmeLin.Core.Models;
using SolmeLin.Global;
using SolmeLin.Shell.Dialogs;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The SFC editor of a diagram: the rulers, the dashed grid, one SFCUnitViewModel per unit on
    /// an SFCCanvas, the cursor and the selection area, the condition and output pop-ups, the edit
    /// menu (row and column insert and delete), the clipboard commands, and the unit and output
    /// dialogs opened by a double click. Steps sit on even rows, routes on odd ones.
    /// </summary>
    public class SFCLadderViewModel : UserControl, IViewModel, IDisposable
    {
        /// <summary>
        /// The diagram's mode, under the names the editor tests.
        /// </summary>
        public enum LadderModes
        {
            /// <summary>
            /// Each member takes the number of the outer enum's member, so casting core.LadderMode
            /// keeps its value: Monitoring stays 2. Other modes such as Testing or COMPARE cast to
            /// values equal to none of these three, so they fail the Edit checks.
            /// </summary>
            Edit = Models.LadderModes.Edit,
            Simulating = Models.LadderModes.Simulating,
            Monitoring = Models.LadderModes.Monitoring,
        }

        private SFCLadderModel core;
        private Grid content;
        private SFCCanvas canvas;
        private ScrollViewer scroll;
        private SFCDashTable dashtable;
        private SFCExcelBarH barh;
        private SFCExcelBarV barv;
        private SFCCursor cursor;
        private SFCArea area;
        private SFCEditMenu menu;
        private SFCExprBox exprbox;
        private SFCOutputBox outputbox;
        /// <summary>
        /// Views on the row last under the mouse, kept so that views the mouse has left can be told
        /// to ReleaseMouse.
        /// </summary>
        private List<SFCUnitViewModel> hovered;
        /// <summary>
        /// True only while the canvas holds mouse capture from a left press; only then does a mouse
        /// move stretch the selection.
        /// </summary>
        private bool selecting;
        // Units copied, as Save(BinaryWriter) writes them, with the cell they were copied from.
        private byte[] clipboard;
        /// <summary>
        /// Top-left cell of the selection when Copy ran; Paste shifts each unit by the cursor minus
        /// this corner.
        /// </summary>
        private int clipx;
        private int clipy;

        public SFCLadderViewModel(SFCLadderModel _core)
        {
            core = _core;
            // Two-way link between model and view; Dispose sets it back to null.
            core.View = this;
            hovered = new List<SFCUnitViewModel>();
            Focusable = true;

            // The shared scale transform zooms the canvas through layout, so UpdateSize sets its
            // size in unzoomed pixels.
            canvas = new SFCCanvas { Background = System.Windows.Media.Brushes.Transparent, LayoutTransform = GlobalSetting.SFCScaleTransform };
            // The dash table shares the grid cell under the canvas, and with hit testing off,
            // clicks pass through it to the canvas.
            dashtable = new SFCDashTable { Core = core, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, IsHitTestVisible = false };
            content = new Grid();
            content.Children.Add(dashtable);
            content.Children.Add(canvas);
            scroll = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = content };
            barh = new SFCExcelBarH { Core = core };
            barv = new SFCExcelBarV { Core = core };
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
            grid.RowDefinitions.Add(new RowDefinition());
            Border hosth = new Border { Child = barh };
            Border hostv = new Border { Child = barv };
            Grid.SetColumn(hosth, 1);
            Grid.SetRow(hostv, 1);
            Grid.SetRow(scroll, 1);
            Grid.SetColumn(scroll, 1);
            grid.Children.Add(hosth);
            grid.Children.Add(hostv);
            grid.Children.Add(scroll);
            Content = grid;

            cursor = new SFCCursor(this);
            area = new SFCArea(this) { IsHitTestVisible = false };
            exprbox = new SFCExprBox { Visibility = Visibility.Collapsed, IsHitTestVisible = false };
            outputbox = new SFCOutputBox { Visibility = Visibility.Collapsed, IsHitTestVisible = false };
            // Z-index 1 draws these overlays above canvas children left at the default of 0. The
            // area and pop-ups ignore hit tests, so they never take the mouse from the canvas.
            foreach (UIElement element in new UIElement[] { area, cursor, exprbox, outputbox })
            {
                Panel.SetZIndex(element, 1);
                canvas.Children.Add(element);
            }
            // The selection starts as cell (0,0), so Selected and the edit menu have bounds before
            // the first click.
            area.Core.Set(0, 0);
            area.Core.Move(0, 0);
            // Existing units get views here; units added later get them through OnCoreChanged.
            foreach (SFCUnitModel unit in core.Children)
                CreateView(unit);
            UpdateSize();

            // Dispose removes each of these handlers. The scale transform is global, so a handler
            // left on it would keep this control reachable.
            core.Changed += OnCoreChanged;
            core.PropertyChanged += OnCorePropertyChanged;
            if (core.Parent != null)
                core.Parent.PropertyChanged += OnDiagramPropertyChanged;
            GlobalSetting.SFCScaleTransform.Changed += OnScaleChanged;
            scroll.ScrollChanged += OnScrollChanged;
            canvas.MouseLeftButtonDown += OnCanvasMouseLeftButtonDown;
            canvas.MouseMove += OnCanvasMouseMove;
            canvas.MouseLeftButtonUp += OnCanvasMouseLeftButtonUp;
            canvas.MouseLeave += OnCanvasMouseLeave;
            ContextMenuOpening += OnContextMenuOpening;
            // Cut copies and then deletes the same selection, and only in edit mode. Copy has no
            // such check, so it also works while monitoring.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, (s, e) => { Copy(); Delete(); }, CanEdit));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, (s, e) => Copy()));
            // Paste needs a prior Copy and edit mode.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, (s, e) => Paste(), (s, e) => e.CanExecute = clipboard != null && LadderMode == LadderModes.Edit));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, (s, e) => Delete(), CanEdit));
            // Select all stretches the area from (0,0) to the last column and row.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, (s, e) => { area.Core.Set(0, 0); area.Core.Move(core.Width - 1, core.Height - 1); }));
        }

        public void Dispose()
        {
            core.Changed -= OnCoreChanged;
            core.PropertyChanged -= OnCorePropertyChanged;
            if (core.Parent != null)
                core.Parent.PropertyChanged -= OnDiagramPropertyChanged;
            GlobalSetting.SFCScaleTransform.Changed -= OnScaleChanged;
            // Disposing unit views also ends their output listening, matching CreateView.
            foreach (SFCUnitModel unit in core.Children)
                DisposeView(unit);
            menu?.Dispose();
            cursor.Dispose();
            area.Dispose();
            core.View = null;
        }

        #region Properties

        public SFCLadderModel Core { get { return core; } }

        /// <summary>
        /// The setter ignores its value; the model is fixed by the constructor.
        /// </summary>
        IModel IViewModel.Core
        {
            get { return core; }
            set { }
        }

        IViewModel IViewModel.ViewParent { get { return null; } }

        public LadderModes LadderMode
        {
            // Compared only against the nested enum, so the aliases of the outer enum need no
            // handling here.
            get { return (LadderModes)core.LadderMode; }
        }

        /// <summary>
        /// Pixels of a column before zoom: 150, or 450 with comments.
        /// </summary>
        public int UnitWidth
        {
            get { return SFCUnitViewModel.GetUnitWidth(core); }
        }

        #endregion

        #region Views

        private void CreateView(SFCUnitModel unit)
        {
            SFCUnitViewModel view = new SFCUnitViewModel(unit);
            view.CVParent = canvas;
            // ListenOutputStart pairs with the ListenOutputEnd in DisposeView and with the pause
            // around the output dialog.
            unit.ListenOutputStart();
        }

        private void DisposeView(SFCUnitModel unit)
        {
            unit.ListenOutputEnd();
            // Removing the view from hovered first means a later mouse move or leave never calls
            // ReleaseMouse on a disposed view.
            hovered.Remove(unit.View as SFCUnitViewModel);
            unit.View?.Dispose();
        }

        private void OnCoreChanged(object sender, SFCLadderEventArgs e)
        {
            if (e.OldUnits != null)
                foreach (SFCUnitModel unit in e.OldUnits)
                    DisposeView(unit);
            if (e.NewUnits != null)
                foreach (SFCUnitModel unit in e.NewUnits)
                    CreateView(unit);
            // Branch and merge columns move without a change of the unit's own X.
            if (e.MoveUnits != null)
                foreach (SFCUnitModel unit in e.MoveUnits)
                    unit.View?.Update();
        }

        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change of the chart refits the sizes, since Width or Height may have
            // changed.
            UpdateSize();
        }

        private void OnDiagramPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCommentMode")
                UpdateSize();
        }

        private void OnScaleChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        /// <summary>
        /// Fits the canvas, the grid, the rulers and the cursor to the chart's size, the comment
        /// mode and the zoom.
        /// </summary>
        private void UpdateSize()
        {
            // For example, 10 columns at 150 pixels give a 1500-pixel canvas before zoom, or 4500
            // pixels in comment mode.
            canvas.Width = core.Width * UnitWidth;
            canvas.Height = core.Height * SFCUnitViewModel.UnitHeight;
            ((System.Windows.Shapes.Rectangle)cursor.Content).Width = UnitWidth;
            cursor.Core.Move(cursor.Core.X, cursor.Core.Y);
            area.Update();
            barh.UpdateUnitWidth();
            barv.UpdateUnitHeight();
            // The dash table is redrawn from the current scroll offsets because it only covers the
            // viewport.
            dashtable.UpdateAuto(scroll.HorizontalOffset, scroll.VerticalOffset);
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The dash table is sized to the viewport rather than to the whole canvas and follows
            // scrolling by index. The rulers shift by the same offsets.
            dashtable.Width = e.ViewportWidth;
            dashtable.Height = e.ViewportHeight;
            dashtable.UpdateIndex(e.HorizontalOffset, e.VerticalOffset);
            barh.Offset = e.HorizontalOffset;
            barv.Offset = e.VerticalOffset;
        }

        #endregion

        #region Mouse

        /// <summary>
        /// Positions taken from the canvas are in its own unzoomed units, so no zoom correction is
        /// needed. For example, p.X 320 with 150-pixel columns gives column 2. Points past either
        /// edge, which can occur during capture, clamp to the first or last cell.
        /// </summary>
        private void CellAt(Point p, out int x, out int y)
        {
            x = Math.Max(0, Math.Min(core.Width - 1, (int)(p.X / UnitWidth)));
            y = Math.Max(0, Math.Min(core.Height - 1, (int)(p.Y / SFCUnitViewModel.UnitHeight)));
        }

        private void OnCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int x, y;
            CellAt(e.GetPosition(canvas), out x, out y);
            Focus();
            // The first press of a double click has already moved the cursor and selection, so the
            // second only opens the editor.
            if (e.ClickCount == 2)
            {
                Edit(x, y);
                return;
            }
            cursor.Core.Move(x, y);
            area.Core.Set(x, y);
            area.Core.Move(x, y);
            // selecting is set only if capture succeeds, so a drag past the canvas keeps updating
            // with clamped cells.
            selecting = canvas.CaptureMouse();
        }

        private void OnCanvasMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selecting = false;
            canvas.ReleaseMouseCapture();
        }

        /// <summary>
        /// Drags the selection, and shows the condition under the mouse or a step's outputs.
        /// </summary>
        private void OnCanvasMouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(canvas);
            int x, y;
            CellAt(p, out x, out y);
            if (selecting)
                area.Core.Move(x, y);
            // Only units on the mouse's row are hit-tested; views hovered before that are now off
            // the row are released.
            List<SFCUnitViewModel> views = core.Children.Where(u => u.Y == y).Select(u => u.View as SFCUnitViewModel).Where(v => v != null).ToList();
            foreach (SFCUnitViewModel view in hovered.Except(views))
                view.ReleaseMouse();
            hovered = views;
            SFCExpression expr = null;
            SFCUnitModel outputs = null;
            // Later matches overwrite earlier ones, so the last view in the row that reports a hit
            // decides each pop-up.
            foreach (SFCUnitViewModel view in views)
            {
                view.UpdateMouse(p);
                if (view.MouseTran)
                {
                    // A transition shows its own condition, a branch or merge shows the child
                    // picked by MouseTranFlag, and a step shows its condition only when it has
                    // exactly one output.
                    if (view.Core is SFCTransformModel trans) expr = trans.Expr;
                    else if (view.Core is SFCBranchModel branch) expr = branch.Children[view.MouseTranFlag].Expr;
                    else if (view.Core is SFCMergeModel merge) expr = merge.Children[view.MouseTranFlag].Expr;
                    else if (view.Core.Outputs.Count == 1) expr = view.Core.Outputs[0].Condition;
                }
                if (view.MouseOutput)
                    outputs = view.Core;
            }
            exprbox.Expr = expr;
            // Both pop-ups sit 16 pixels right of and below the pointer.
            exprbox.CanvasLeft = p.X + 16;
            exprbox.CanvasTop = p.Y + 16;
            exprbox.Visibility = expr != null ? Visibility.Visible : Visibility.Collapsed;
            outputbox.Core = outputs;
            outputbox.CanvasLeft = p.X + 16;
            outputbox.CanvasTop = p.Y + 16;
            outputbox.Visibility = outputs != null ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnCanvasMouseLeave(object sender, MouseEventArgs e)
        {
            foreach (SFCUnitViewModel view in hovered)
                view.ReleaseMouse();
            hovered.Clear();
            exprbox.Visibility = Visibility.Collapsed;
            outputbox.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Edit

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = LadderMode == LadderModes.Edit;
        }

        /// <summary>
        /// A double click on the output cell beside a step edits its outputs; elsewhere it edits
        /// the unit of the cell, or places a new one (a step on an even row, a route on an odd row).
        /// </summary>
        private void Edit(int x, int y)
        {
            // A double click does nothing outside edit mode.
            if (LadderMode != LadderModes.Edit) return;
            SFCUnitModel unit = core.GetChild(x, y);
            // An empty cell counts as an output cell only when the unit to its left has outputs.
            SFCUnitModel owner = unit == null ? core.GetChild(x - 1, y) : null;
            if (owner != null && owner.Outputs.Count > 0)
            {
                // Output listening pauses while the dialog edits the outputs and resumes once it
                // closes.
                owner.ListenOutputEnd();
                SFCOutputDialog outputdialog = new SFCOutputDialog(owner);
                outputdialog.ShowDialog();
                outputdialog.Dispose();
                owner.ListenOutputStart();
                return;
            }
            // An existing unit's type decides the dialog. For an empty cell, row parity does: row
            // 4 opens a step dialog and row 5 a route dialog.
            bool isstate = unit != null
                ? unit.Type == SFCUnitModel.Types.State || unit.Type == SFCUnitModel.Types.Jump || unit.Type == SFCUnitModel.Types.End
                : y % 2 == 0;
            SFCUnitDialog dialog = new SFCUnitDialog(core, x, y, unit, isstate ? SFCUnitDialog.Types.State : SFCUnitDialog.Types.Route);
            // On confirm, the dialog's Input (the unit being replaced) is removed and its Output
            // (the new unit) is added. Either may be null.
            dialog.Ensure += (s, e) =>
            {
                if (dialog.Input != null)
                    core.Remove(dialog.Input);
                if (dialog.Output != null)
                    core.Add(dialog.Output);
                dialog.Close();
            };
            dialog.Cancel += (s, e) => dialog.Close();
            dialog.ShowDialog();
            dialog.Dispose();
        }

        private IEnumerable<SFCUnitModel> Selected
        {
            get
            {
                SFCAreaCore a = area.Core;
                // The list is a snapshot, so Delete can remove units from core.Children while it
                // iterates.
                return core.Children.Where(u => u.X >= a.XStart && u.X <= a.XEnd && u.Y >= a.YStart && u.Y <= a.YEnd).ToList();
            }
        }

        private void Delete()
        {
            foreach (SFCUnitModel unit in Selected)
                core.Remove(unit);
        }

        private void Copy()
        {
            List<SFCUnitModel> units = Selected.ToList();
            // An empty selection leaves any earlier clipboard as it was.
            if (units.Count == 0) return;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // The count comes first, so Paste knows how many Load calls to make.
            writer.Write(units.Count);
            foreach (SFCUnitModel unit in units)
                unit.Save(writer);
            clipboard = stream.ToArray();
            clipx = area.Core.XStart;
            clipy = area.Core.YStart;
        }

        /// <summary>
        /// Places the copied units with the cursor where the copied area began.
        /// </summary>
        private void Paste()
        {
            // Units are placed by offset with no bounds or overlap check here; that is left to
            // core.Add. For example, units copied from an area starting at (2,4) and pasted with
            // the cursor at (5,6) move by (3,2), so (3,5) becomes (6,7).
            BinaryReader reader = new BinaryReader(new MemoryStream(clipboard));
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                SFCUnitModel unit = SFCUnitModel.Load(core, reader);
                unit.X += cursor.Core.X - clipx;
                unit.Y += cursor.Core.Y - clipy;
                core.Add(unit);
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu is built on first opening and reused; its buttons are re-enabled or
            // disabled at every opening.
            if (menu == null)
            {
                menu = new SFCEditMenu(this);
                menu.Post += OnMenuPost;
                ContextMenu = menu;
            }
            menu.UpdateButtonEnable();
        }

        /// <summary>
        /// Rows and columns are inserted at the selection (one) and deleted over it.
        /// </summary>
        private void OnMenuPost(object sender, SFCEditEventArgs e)
        {
            // Inserts pass the same index as both arguments, and deletes pass the selection's
            // bounds. For example, with rows 3 to 5 selected, inserting before adds at 3,
            // inserting after adds at 6, and deleting removes 3 through 5.
            SFCAreaCore a = area.Core;
            switch (e.Event)
            {
                case SFCEditEventArgs.Events.RowInsertBefore: core.InsertRow(a.YStart, a.YStart); break;
                case SFCEditEventArgs.Events.RowInsertAfter: core.InsertRow(a.YEnd + 1, a.YEnd + 1); break;
                case SFCEditEventArgs.Events.RowInsertEnd: core.InsertRow(core.Height, core.Height); break;
                case SFCEditEventArgs.Events.RowDelete: core.DeleteRow(a.YStart, a.YEnd); break;
                case SFCEditEventArgs.Events.ColInsertBefore: core.InsertColumn(a.XStart, a.XStart); break;
                case SFCEditEventArgs.Events.ColInsertAfter: core.InsertColumn(a.XEnd + 1, a.XEnd + 1); break;
                case SFCEditEventArgs.Events.ColInsertEnd: core.InsertColumn(core.Width, core.Width); break;
                case SFCEditEventArgs.Events.ColDelete: core.DeleteColumn(a.XStart, a.XEnd); break;
            }
        }

        #endregion
    }
}
