/*
 * Hosts the FBD editor as one control: a column header list, a row list, a selection canvas and a
 * completion list overlaid in a grid, with the blocks drawn by OnRender beneath them. RefreshAll
 * flattens the diagram's networks into row and column cores. The scroll panels report back through
 * HPanel, VPanel and the Invoke...Scroll methods, which recompute the visible index ranges and
 * give views only to the units of networks in range. Mouse and key handlers hit-test those rows,
 * drive the selection model and issue edits as commands through the core, so undo covers them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The FBD editor. Every network is laid out as rows (RowItems: its title and comment rows,
    /// one unit row and, in comment mode, three comment rows for each grid row, and the rows of
    /// its label table), shown by a virtualizing vertical panel; the grid columns (ColumnItems)
    /// are shown by a virtualizing horizontal panel above them. Y counts rows and X columns: the
    /// panels set YStart/YCount and XStart/XCount as they scroll. The blocks of the shown
    /// networks are drawn under the rows, the selection over them.
    /// </summary>
    public class FBDDiagramViewModel : UserControl, IFBDDiagramViewModel
    {
        /// <summary>
        /// Read once and reused as a right margin, so the column header, the selection canvas and
        /// the render clip all leave the same room for the row list's scroll bar.
        /// </summary>
        public static double ScrollBarWidth = SystemParameters.VerticalScrollBarWidth;

        private FBDDiagramModel core;
        private List<FBDViewRowCore> rowitems;
        private List<FBDViewColumnCore> columnitems;
        private List<FBDNetworkViewInfo> netinfos;
        /// <summary>
        /// Maps each network to the index in rowitems of its first unit row. GetUnitRowID adds the
        /// row stride to this index.
        /// </summary>
        private Dictionary<FBDNetworkModel, int> unitrows;
        private FBDSelectView select;
        private FBDHorizontalStackPanel hpanel;
        private FBDVerticalStackPanel vpanel;
        private FBDViewTextBoxCore textboxcore;
        /// <summary>
        /// First visible index and visible count, in items, for columns (x) and rows (y). The count
        /// is one more than the rounded-up viewport, so a partly shown item is included.
        /// </summary>
        private int xstart, xcount, ystart, ycount;
        /// <summary>
        /// Guards RefreshAll against reentry and keeps _UpdateView away from the views while the
        /// lists are rebuilt.
        /// </summary>
        private bool isrefreshing;
        private ItemsControl ic_rows;
        private ItemsControl ic_columns;
        private Canvas cv_select;
        private FBDViewToolTip tooltip;
        private FBDViewListBox listbox;
        /// <summary>
        /// The units that currently own an FBDUnitViewModel; _ShowUnits compares the new set
        /// against it.
        /// </summary>
        private List<FBDUnitModel> shownunits;
        /// <summary>
        /// True from a press that starts a wire until the release. Drag selection is suspended
        /// meanwhile.
        /// </summary>
        private bool islinking;

        public FBDDiagramViewModel()
        {
            // The lists start empty, so the scroll, hit-test and render paths work before any Core
            // is set.
            rowitems = new List<FBDViewRowCore>();
            columnitems = new List<FBDViewColumnCore>();
            netinfos = new List<FBDNetworkViewInfo>();
            unitrows = new Dictionary<FBDNetworkModel, int>();
            shownunits = new List<FBDUnitModel>();
            Focusable = true;
            ClipToBounds = true;
            Background = Brushes.Transparent;

            // The left margin skips the row header width and the right margin skips the scroll
            // bar, so each header column sits over the cells of its column.
            ic_columns = _CreateItemsControl(typeof(FBDHorizontalStackPanel), typeof(FBDViewColumn), true);
            ic_columns.Margin = new Thickness(FBDUnitViewModel.LeftWidth, 0, ScrollBarWidth, 0);
            ic_rows = _CreateItemsControl(typeof(FBDVerticalStackPanel), typeof(FBDViewRow), false);
            // The canvas does not take part in hit testing, so clicks on the selection fall
            // through to this control.
            cv_select = new Canvas() { IsHitTestVisible = false, ClipToBounds = true, Margin = new Thickness(0, 0, ScrollBarWidth, 0) };
            cv_select.Children.Add(new FBDSelectView());
            cv_select.Children.Add(new FBDSelectViewEx());
            listbox = new FBDViewListBox() { Visibility = Visibility.Collapsed };
            listbox.Click += OnListBoxClick;
            // The list box has its own canvas, so Canvas.SetLeft and SetTop can place it under the
            // edited cell.
            Canvas cv_list = new Canvas();
            cv_list.Children.Add(listbox);

            // Row 0 is sized to the column header. The rows, selection and list share row 1 and
            // overlay in the order they are added, with the list on top.
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            Grid.SetRow(ic_rows, 1);
            Grid.SetRow(cv_select, 1);
            Grid.SetRow(cv_list, 1);
            grid.Children.Add(ic_columns);
            grid.Children.Add(ic_rows);
            grid.Children.Add(cv_select);
            grid.Children.Add(cv_list);
            Content = grid;

            tooltip = new FBDViewToolTip() { PlacementTarget = this, Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse };
            ContextMenu = _CreateContextMenu();
        }

        /// <summary>
        /// The context menu: each item carries out its FBDContextMenuCommand on the selection
        /// (FBDDiagramModel.Edit); Insert > Block places a block of the catalogue.
        /// </summary>
        private ContextMenu _CreateContextMenu()
        {
            MenuItem blocks = new MenuItem() { Header = "Block" };
            // Lines and subroutine calls are left out of the Block catalogue. The rest are grouped
            // by the first character of their name, so every catalogue name needs at least one
            // character.
            foreach (var group in FBDUnitType.List.Where(t => t.Shape != Enum_FBDUnitShape.HLINE && t.Shape != Enum_FBDUnitShape.VLINE &&
                t.E != Enum_FBDUnitType.CALL && t.E != Enum_FBDUnitType.CALLM).GroupBy(t => t.Name.Substring(0, 1)))
            {
                MenuItem letter = new MenuItem() { Header = group.Key };
                foreach (FBDUnitType type in group)
                    letter.Items.Add(_MenuItem(type.Name == type.E.ToString() ? type.Name : string.Format("{0} ({1})", type.Name, type.E), () => core.InsertU(type)));
                blocks.Items.Add(letter);
            }
            ContextMenu menu = new ContextMenu();
            menu.Items.Add(_MenuGroup("Insert", blocks, "AND", FBDContextMenuCommand.InsertAnd, "OR", FBDContextMenuCommand.InsertOr,
                "Horizontal line", FBDContextMenuCommand.InsertHLine, "Vertical line", FBDContextMenuCommand.InsertVLine,
                "Vertical line up", FBDContextMenuCommand.InsertVLineUp, "Row", FBDContextMenuCommand.InsertRow,
                "Column", FBDContextMenuCommand.InsertColumn, "Network", FBDContextMenuCommand.InsertNetwork,
                "Gate input", FBDContextMenuCommand.InsertBranch, "Subroutine call", FBDContextMenuCommand.InsertSubRoutine,
                "Interrupt", FBDContextMenuCommand.InsertInteruption));
            menu.Items.Add(_MenuGroup("Remove", "Selection", FBDContextMenuCommand.Remove, "Row", FBDContextMenuCommand.RemoveRow,
                "Column", FBDContextMenuCommand.RemoveColumn, "Network", FBDContextMenuCommand.RemoveNetwork,
                "Vertical line", FBDContextMenuCommand.RemoveVLine, "Gate input", FBDContextMenuCommand.RemoveRectValue));
            menu.Items.Add(_MenuItem("Config…", FBDContextMenuCommand.Config));
            menu.Items.Add(_MenuGroup("Show", "Address", FBDContextMenuCommand.ShowAddress, "Label", FBDContextMenuCommand.ShowLabel,
                "Address and label", FBDContextMenuCommand.ShowBoth, "Label table", FBDContextMenuCommand.ShowLabelTable,
                "Diagram comment", FBDContextMenuCommand.ShowDiagramComment, "Network comments", FBDContextMenuCommand.ShowNetworkComment));
            menu.Items.Add(_MenuGroup("Book label", "Set / clear", FBDContextMenuCommand.BookLabelChange, "Remove all", FBDContextMenuCommand.BookLabelRemove,
                "Previous", FBDContextMenuCommand.BookLabelUp, "Next", FBDContextMenuCommand.BookLabelDown));
            menu.Items.Add(_MenuGroup("Convert", "Inverse", FBDContextMenuCommand.ConvertInv, "Immediate", FBDContextMenuCommand.ConvertImme));
            return menu;
        }

        /// <summary>
        /// A submenu of items given as menu items or as header and command pairs.
        /// </summary>
        private MenuItem _MenuGroup(string header, params object[] items)
        {
            MenuItem group = new MenuItem() { Header = header };
            // After each header string, the next element is consumed as its FBDContextMenuCommand
            // through ++i. Items must therefore alternate header and command, with ready MenuItems
            // allowed in between.
            for (int i = 0; i < items.Length; i++)
                group.Items.Add(items[i] as MenuItem ?? _MenuItem((string)items[i], (FBDContextMenuCommand)items[++i]));
            return group;
        }

        private MenuItem _MenuItem(string header, FBDContextMenuCommand cmd)
        {
            // core is read when the item is clicked, not when the menu is built, so the menu keeps
            // working after Core changes.
            return _MenuItem(header, () => core.Edit(cmd));
        }

        private MenuItem _MenuItem(string header, Func<bool> edit)
        {
            MenuItem item = new MenuItem() { Header = header };
            item.Click += (s, e) => _Edit(edit);
            return item;
        }

        /// <summary>
        /// An edit on the selection; a selected network is scrolled into view.
        /// </summary>
        private void _Edit(Func<bool> edit)
        {
            if (core == null)
                return;
            // A pending property box is committed first, so the edit sees its text.
            CommitTextBox();
            try
            {
                // An FBDException becomes an error box; either way the code below still scrolls
                // and redraws.
                edit();
            }
            catch (FBDException ex)
            {
                App.IFParent?.ShowError(ex.Message);
            }
            // After the edit, a CROSS selection scrolls its owner's title row to the top. The row
            // index is usable as an offset because the panel scrolls by items.
            FBDViewRowBlock title = core.Select.Status == Enum_FBDSelectStatus.CROSS ? core.Select.Owner?.ViewInfo?.TitleBlock : null;
            if (title != null)
                vpanel?.SetVerticalOffset(title.Start);
            InvalidateVisual();
        }

        /// <summary>
        /// A list scrolled by items (so the panel's offsets count rows or columns) with its own
        /// scroll bar.
        /// </summary>
        private static ItemsControl _CreateItemsControl(Type paneltype, Type itemtype, bool horizontal)
        {
            FrameworkElementFactory sv = new FrameworkElementFactory(typeof(ScrollViewer));
            // CanContentScroll hands scrolling to the items panel, whose offsets the
            // Invoke...Scroll methods cast straight to item indices.
            sv.SetValue(ScrollViewer.CanContentScrollProperty, true);
            // Only the scrolling axis gets a bar. The other axis is disabled, so the items are
            // constrained to the viewport in that direction.
            sv.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, horizontal ? ScrollBarVisibility.Visible : ScrollBarVisibility.Disabled);
            sv.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, horizontal ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Visible);
            sv.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            ItemsControl ic = new ItemsControl();
            ic.Template = new ControlTemplate(typeof(ItemsControl)) { VisualTree = sv };
            ic.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(paneltype));
            ic.ItemTemplate = new DataTemplate() { VisualTree = new FrameworkElementFactory(itemtype) };
            VirtualizingStackPanel.SetIsVirtualizing(ic, true);
            // Recycling reuses row and column containers as they scroll, so a row view has to take
            // all of its state from its current core.
            VirtualizingStackPanel.SetVirtualizationMode(ic, VirtualizationMode.Recycling);
            return ic;
        }

        #region Properties

        /// <summary>
        /// The diagram shown; setting it makes this its view and lays its networks out.
        /// </summary>
        public FBDDiagramModel Core
        {
            get { return core; }
            set
            {
                // The old diagram is released first: it stops pointing at this view and its events
                // are unhooked, so later changes to it no longer reach this control.
                if (core != null)
                {
                    core.View = null;
                    core.Select.Changed -= OnSelectChanged;
                    foreach (FBDNetworkModel net in core.Children)
                        _Unhook(net);
                }
                core = value;
                if (core != null)
                {
                    core.View = this;
                    core.Select.Changed += OnSelectChanged;
                    // select stays null until the selection view has registered, so the model is
                    // passed on only if that has already happened.
                    if (select != null)
                        select.Core = core.Select;
                }
                // Runs for null too, which clears all rows and columns.
                RefreshAll();
            }
        }

        /// <summary>
        /// The selection view, which registers itself when it is loaded.
        /// </summary>
        public FBDSelectView Select
        {
            get { return select; }
            set { select = value; }
        }

        public FBDHorizontalStackPanel HPanel
        {
            get { return hpanel; }
            // Setting a panel recomputes the visible column range from it at once.
            set { hpanel = value; InvokeHorizontalScroll(); }
        }

        public FBDVerticalStackPanel VPanel
        {
            get { return vpanel; }
            set { vpanel = value; InvokeVerticalScroll(); }
        }

        /// <summary>
        /// The state of a property box whose row scrolled away while it was edited.
        /// </summary>
        public FBDViewTextBoxCore TextBoxCore
        {
            get { return textboxcore; }
            set { textboxcore = value; }
        }

        public IList<FBDViewRowCore> RowItems { get { return rowitems; } }
        public IList<FBDViewColumnCore> ColumnItems { get { return columnitems; } }

        /// <summary>
        /// The display state of each network, by network ID.
        /// </summary>
        public IList<FBDNetworkViewInfo> NetInfos { get { return netinfos; } }

        public int XStart { get { return xstart; } }
        public int XCount { get { return xcount; } }
        /// <summary>
        /// Last visible index, clamped to the list. For example, 10 rows with ystart 8 and ycount 5
        /// give YEnd 9, and an empty list gives -1.
        /// </summary>
        public int XEnd { get { return Math.Min(columnitems.Count - 1, xstart + xcount - 1); } }
        public int YStart { get { return ystart; } }
        public int YCount { get { return ycount; } }
        public int YEnd { get { return Math.Min(rowitems.Count - 1, ystart + ycount - 1); } }

        #endregion

        #region Layout

        /// <summary>
        /// Lays the rows and columns out again, after a change of the networks or their size.
        /// </summary>
        public void RefreshAll()
        {
            // Reentry is ignored: a RefreshAll triggered during the rebuild is dropped, not
            // queued.
            if (isrefreshing)
                return;
            isrefreshing = true;
            // The overlays are removed first, because they refer to rows that are about to be
            // disposed.
            FBDUnitViewModel.PropTextBox_Remove();
            FBDUnitViewModel.ViewInsert_Remove();
            FBDUnitViewModel.LinkPoint_Remove();
            textboxcore?.Dispose();
            textboxcore = null;
            // An empty list takes the views away from every unit shown so far.
            _ShowUnits(new FBDUnitModel[0]);
            foreach (FBDNetworkViewInfo info in netinfos)
            {
                // Every network loses its view info and handlers here; they are attached again
                // below only for networks still in core.Children.
                _Unhook(info.Network);
                info.Network.ViewInfo = null;
                info.Dispose();
            }
            foreach (FBDViewRowCore row in rowitems)
                row.Dispose();
            foreach (FBDViewColumnCore column in columnitems)
                column.Dispose();
            List<FBDViewRowCore> rows = new List<FBDViewRowCore>();
            List<FBDViewColumnCore> columns = new List<FBDViewColumnCore>();
            netinfos = new List<FBDNetworkViewInfo>();
            unitrows.Clear();
            if (core != null)
            {
                // The diagram comment block comes first at row 0: one row plus a row per comment
                // line.
                FBDViewRowBlock block = new FBDViewRowBlock(this, rows.Count, 1 + _LineCount(core.Comment));
                block.CreateRow(rows, Enum_FBDViewRowType.DiagramComment, core, -1);
                // All networks share the widest network's column count, and narrower networks get
                // disabled columns from their width up to it. For example, widths 5 and 8 give 8
                // columns, and the first network gets disabled columns 5, 6 and 7.
                int width = core.Children.Count > 0 ? core.Children.Max(n => n.Width) : 0;
                foreach (FBDNetworkModel net in core.Children)
                {
                    FBDNetworkViewInfo info = new FBDNetworkViewInfo(this, net);
                    net.ViewInfo = info;
                    netinfos.Add(info);
                    // _LineCount counts an empty comment as one line, so a title block has at
                    // least two rows.
                    info.TitleBlock = new FBDViewRowBlock(this, rows.Count, 1 + _LineCount(net.Comment));
                    info.TitleBlock.CreateRow(rows, Enum_FBDViewRowType.NetworkComment, net, -1);
                    info.Blocks.Add(info.TitleBlock);
                    // Each grid row takes one unit row, plus three comment rows in comment mode. A
                    // 4-row network therefore takes 4 rows, or 16 in comment mode; GetUnitRowID
                    // uses the same stride.
                    int span = 1 + ((net.ShowMode & Enum_FBDShowMode.SM_COMMENT) != 0 ? 3 : 0);
                    // Recorded before the unit rows are appended, so it is the index of the
                    // network's first unit row.
                    unitrows[net] = rows.Count;
                    for (int r = 0; r < net.Height; r++)
                    {
                        block = new FBDViewRowBlock(this, rows.Count, span);
                        block.CreateRow(rows, Enum_FBDViewRowType.Unit, net, r);
                        info.Blocks.Add(block);
                    }
                    // The table shows at most TableMaxLineCount labels at a time. Its block is
                    // built only when TABLE mode is on and there is at least one label, with a
                    // header row plus one row per shown label.
                    info.TableLineCount = Math.Min(net.Labels.Count, FBDViewRow.TableMaxLineCount);
                    if ((net.ShowMode & Enum_FBDShowMode.TABLE) != 0 && info.TableLineCount > 0)
                    {
                        info.TableBlock = new FBDViewRowBlock(this, rows.Count, 1 + info.TableLineCount);
                        info.TableBlock.CreateRow(rows, Enum_FBDViewRowType.Table, net, -1);
                        info.Blocks.Add(info.TableBlock);
                    }
                    for (int c = net.Width; c < width; c++)
                        info.CDs.Add(new FBDViewColumnDisabled(net, c));
                    _Hook(net);
                }
                // The column cores are shared by all networks, one per column of the widest
                // network.
                for (int c = 0; c < width; c++)
                    columns.Add(new FBDViewColumnCore(this, c));
            }
            // The new lists are swapped in only once they are complete, and then handed to the
            // items controls.
            rowitems = rows;
            columnitems = columns;
            ic_rows.ItemsSource = rows;
            ic_columns.ItemsSource = columns;
            // Cleared before the scroll updates, so that they refresh the views and shown units
            // from the new lists.
            isrefreshing = false;
            InvokeVerticalScroll();
            InvokeHorizontalScroll();
        }

        private static int _LineCount(string text)
        {
            // Lines are split on '\n'. Null or empty text counts as one line, and "a\nb" counts as
            // two.
            return string.IsNullOrEmpty(text) ? 1 : text.Split('\n').Length;
        }

        private void _Hook(FBDNetworkModel net)
        {
            net.PropertyChanged += OnNetworkPropertyChanged;
            net.UnitChanged += OnNetworkUnitChanged;
        }

        private void _Unhook(FBDNetworkModel net)
        {
            net.PropertyChanged -= OnNetworkPropertyChanged;
            net.UnitChanged -= OnNetworkUnitChanged;
        }

        /// <summary>
        /// A change of the rows a network needs lays the diagram out again, once the change is done.
        /// </summary>
        private void OnNetworkPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Several of these properties can change in one edit, and each queues its own
            // RefreshAll at Background priority. Other properties leave the layout as it is.
            switch (e.PropertyName)
            {
                case "Comment":
                case "BookLabel":
                case "Labels":
                case "Width":
                case "Height":
                    Dispatcher.BeginInvoke(new Action(RefreshAll), DispatcherPriority.Background);
                    break;
            }
        }

        private void OnNetworkUnitChanged(object sender, FBDUnitEventArgs e)
        {
            // A removed unit loses its view here and is dropped from shownunits directly.
            if (e.Type == FBDUnitEventArgs.Types.Remove)
            {
                e.Unit.View = null;
                shownunits.Remove(e.Unit);
            }
            // The shown set is recomputed over the networks in view, so newly added units get a
            // view.
            _ShowUnits(_GetShownNetworks().SelectMany(n => n.Children).ToList());
            InvalidateVisual();
        }

        /// <summary>
        /// Row index of the unit row of a grid row.
        /// </summary>
        public int GetUnitRowID(FBDNetworkModel net, int row)
        {
            int start;
            if (net == null || !unitrows.TryGetValue(net, out start))
                return -1;
            // The start index plus the row times a stride of 1, or 4 in comment mode. For example,
            // start 12 in comment mode gives row 2 at 12 + 2*4 = 20. An unknown network gives -1.
            return start + row * (1 + ((net.ShowMode & Enum_FBDShowMode.SM_COMMENT) != 0 ? 3 : 0));
        }

        private double _GetRowY(int id)
        {
            if (id >= 0 && id < rowitems.Count)
                return rowitems[id].GetActualY();
            // Out-of-range ids, including -1, give 0.
            return 0;
        }

        public double GetUnitRowY(FBDNetworkModel net, int row)
        {
            return _GetRowY(GetUnitRowID(net, row));
        }

        public double GetTableRowY(FBDNetworkModel net, int label)
        {
            FBDNetworkViewInfo info = net?.ViewInfo;
            if (info?.TableBlock == null)
                return 0;
            // The table block's first row is its header, so label L lands at Start + 1 + L -
            // TableLineStart. Unlike GetTableRowID, this does not check that the label is among
            // the rows shown.
            return _GetRowY(info.TableBlock.Start + 1 + label - info.TableLineStart);
        }

        public double GetNetworkY(FBDNetworkModel net)
        {
            // Top of the network's title row, or 0 for a network without layout.
            return net?.ViewInfo?.TitleBlock != null ? _GetRowY(net.ViewInfo.TitleBlock.Start) : 0;
        }

        public double GetNetworkHeight(FBDNetworkModel net)
        {
            FBDViewRowBlock last = net?.ViewInfo?.Blocks.LastOrDefault();
            if (last == null)
                return 0;
            // From the top of the title row to the bottom of the last block's last row, in the
            // rows' coordinates.
            return _GetRowY(last.End) + rowitems[last.End].GetActualHeight() - GetNetworkY(net);
        }

        #endregion

        #region Scrolling

        public void InvokeHorizontalScroll()
        {
            if (hpanel != null)
            {
                // Offset and viewport are in items. For example, offset 3.0 and viewport 6.4 give
                // xstart 3 and xcount 8.
                xstart = (int)hpanel.HorizontalOffset;
                xcount = (int)Math.Ceiling(hpanel.ViewportWidth) + 1;
            }
            else
            {
                // Without a panel, every column counts as visible.
                xstart = 0;
                xcount = columnitems.Count;
            }
            _UpdateView();
        }

        public void InvokeVerticalScroll()
        {
            if (vpanel != null)
            {
                ystart = (int)vpanel.VerticalOffset;
                ycount = (int)Math.Ceiling(vpanel.ViewportHeight) + 1;
            }
            else
            {
                ystart = 0;
                ycount = rowitems.Count;
            }
            // Only vertical scrolling changes which networks are in view, so only this method
            // updates the shown units.
            _ShowUnits(_GetShownNetworks().SelectMany(n => n.Children).ToList());
            _UpdateView();
        }

        /// <summary>
        /// The first line of the network's table shown moved: its table rows show other labels.
        /// </summary>
        public void InvokeTableLineStart(FBDNetworkViewInfo info)
        {
            if (info?.TableBlock == null)
                return;
            // Every row of the table block, header included, loses its cached table line before it
            // redraws.
            for (int i = info.TableBlock.Start; i <= info.TableBlock.End && i < rowitems.Count; i++)
            {
                if (rowitems[i].TableLine != null)
                    FBDViewTableLine.Dispose(rowitems[i].TableLine);
                rowitems[i].View?.InvalidateVisual();
            }
        }

        private void _UpdateView()
        {
            // Skipped during a rebuild; RefreshAll calls both scroll methods again when it is
            // done.
            if (isrefreshing)
                return;
            FBDUnitViewModel.PropTextBox?.UpdateLocation();
            select?.Update();
            InvalidateVisual();
        }

        private IEnumerable<FBDNetworkModel> _GetShownNetworks()
        {
            if (core == null)
                return new FBDNetworkModel[0];
            // A network is in view when the span from its first block's start to its last block's
            // end overlaps ystart..YEnd. For example, rows 10–25 overlap a view of rows 20–35.
            return core.Children.Where(n => n.ViewInfo?.Blocks.Count > 0 &&
                n.ViewInfo.Blocks.First().Start <= YEnd && n.ViewInfo.Blocks.Last().End >= ystart);
        }

        /// <summary>
        /// The blocks of the networks in view get a view (their live values are then read), the
        /// others lose theirs.
        /// </summary>
        private void _ShowUnits(IList<FBDUnitModel> units)
        {
            // The difference is taken both ways: units leaving view lose their view model, units
            // entering get a new one, and units that stay keep theirs.
            foreach (FBDUnitModel unit in shownunits.Except(units).ToArray())
                unit.View = null;
            foreach (FBDUnitModel unit in units.Except(shownunits).ToArray())
                unit.View = new FBDUnitViewModel(unit);
            shownunits = units.ToList();
        }

        #endregion

        #region Values

        public void InvokeValueChanged(FBDUnitModel unit)
        {
            // Only queues a redraw on the dispatcher, so it can be called from any thread.
            Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        public void InvokeValueChanged(FBDNetworkLabelTableItem label)
        {
            Dispatcher.BeginInvoke(new Action(() => label?.View?.InvalidateVisual()));
        }

        #endregion

        #region Render

        /// <summary>
        /// The blocks are drawn under the transparent rows, so the rows' text boxes and the
        /// selection stay over them.
        /// </summary>
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (core == null)
                return;
            double top = _RowsTop();
            // Drawing is clipped to the rows' area, below the column header and left of the scroll
            // bar. Math.Max keeps the size from going negative before layout.
            ctx.PushClip(new RectangleGeometry(new Rect(0, top, Math.Max(0, ActualWidth - ScrollBarWidth), Math.Max(0, ActualHeight - top))));
            foreach (FBDNetworkModel net in _GetShownNetworks())
            {
                double pitch = FBDUnitViewModel.GetRowPitch(net);
                double y0 = top + GetUnitRowY(net, 0);
                foreach (FBDViewColumnDisabled cd in net.ViewInfo.CDs)
                    ctx.DrawRectangle(Brushes.LightGray, null, new Rect(FBDUnitViewModel.GetActualX(net, cd.ID), y0, FBDUnitViewModel.UnitWidth, net.Height * pitch));
                foreach (FBDUnitModel unit in net.Children)
                {
                    // Units lying wholly outside the visible columns, with one column to spare on
                    // each side, are skipped.
                    if (unit.X + unit.Width + 1 < xstart || unit.X - 1 > XEnd)
                        continue;
                    double x = FBDUnitViewModel.GetActualX(net, unit.X);
                    // y0 is the top of the network's first unit row, and grid row r lies r pitches
                    // below it.
                    double y = y0 + unit.Y * pitch;
                    FBDUnitViewModel.Render(ctx, unit, x, y);
                    if (unit.IsCommentMode)
                        FBDUnitViewModel.RenderComments(ctx, unit, x, y);
                }
            }
            ctx.Pop();
        }

        #endregion

        #region Mouse & keys

        /// <summary>
        /// Top of the rows, under the column panel.
        /// </summary>
        private double _RowsTop()
        {
            // 0 before the rows are loaded; afterwards, the height of the column header above
            // them.
            return ic_rows.IsLoaded ? ic_rows.TranslatePoint(new Point(0, 0), this).Y : 0;
        }

        /// <summary>
        /// The row and column under the point, in the rows' coordinates.
        /// </summary>
        private bool _HitTest(Point p, out FBDViewRowCore row, out FBDViewColumnCore column)
        {
            row = null;
            column = null;
            double top = _RowsTop();
            // Only the visible rows are searched, each by its actual offset and height.
            for (int i = ystart; i <= YEnd; i++)
            {
                double y = top + rowitems[i].GetActualY();
                if (p.Y >= y && p.Y < y + rowitems[i].GetActualHeight())
                {
                    row = rowitems[i];
                    break;
                }
            }
            if (row == null)
                return false;
            // The column is found by cell width from the left header, offset by the first visible
            // column. For example, LeftWidth 40, UnitWidth 100, x 275 and xstart 2 give
            // floor(2.35) + 2 = 4.
            int c = (int)Math.Floor((p.X - FBDUnitViewModel.LeftWidth) / FBDUnitViewModel.UnitWidth) + xstart;
            if (row.Type == Enum_FBDViewRowType.Table && row.Network?.ViewInfo != null)
            {
                // Table rows have their own columns: x is walked across the table's column widths,
                // and anything beyond the last width lands in the last column.
                double x = p.X - FBDUnitViewModel.LeftWidth - FBDViewRow.TableMarginLeft;
                double[] widths = row.Network.ViewInfo.TableWidths;
                for (c = 0; c < widths.Length - 1 && x >= widths[c]; c++)
                    x -= widths[c];
            }
            // A row can be hit while the column stays null, for example in the left header or
            // beyond the last column; callers check for this.
            if (c >= 0 && c < columnitems.Count)
                column = columnitems[c];
            return true;
        }

        private void _Select(FBDViewRowCore row, FBDViewColumnCore column, bool isexpand)
        {
            FBDSelectModel sel = core.Select;
            switch (row.Type)
            {
                case Enum_FBDViewRowType.Unit:
                    // Clicks in disabled columns, past this network's width, select nothing.
                    if (column == null || column.ID >= row.Network.Width)
                        return;
                    if (isexpand)
                        sel.ExpandClick(row.Network, column.ID, row.Row, Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
                    else
                        sel.SelectClick(row.Network, column.ID, row.Row);
                    break;
                case Enum_FBDViewRowType.Table:
                    // BID 0 is the table's header row; BID b shows label b - 1 + TableLineStart.
                    if (column != null && row.BID > 0)
                        sel.SelectTable(row.Network, column.ID, row.BID - 1 + row.Network.ViewInfo.TableLineStart);
                    break;
                case Enum_FBDViewRowType.NetworkComment:
                    // A network comment row selects cell (0, 0) of its network, or extends the
                    // selection to it when isexpand is set.
                    if (isexpand)
                        sel.ExpandClick(row.Network, 0, 0);
                    else
                        sel.SelectCross(row.Network, 0, 0);
                    break;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (core == null)
                return;
            // Focus is taken so that OnKeyDown and OnPreviewTextInput receive the keys.
            Focus();
            FBDViewRowCore row;
            FBDViewColumnCore column;
            if (!_HitTest(e.GetPosition(this), out row, out column))
                return;
            // A pending box is written before the selection moves away from it.
            CommitTextBox();
            // A double click on a unit or table row opens the property box instead of selecting;
            // comment rows are excluded.
            if (e.ClickCount >= 2 && row.Type != Enum_FBDViewRowType.DiagramComment && row.Type != Enum_FBDViewRowType.NetworkComment)
            {
                OpenTextBox();
                return;
            }
            _Select(row, column, Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
            // Capture keeps mouse moves coming while dragging outside the control, for range
            // selection or for a wire.
            CaptureMouse();
            _LinkStart(row, column);
        }

        /// <summary>
        /// A right click outside a wider selection selects its cell, which the context menu acts on.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            FBDViewRowCore row;
            FBDViewColumnCore column;
            // A MULTIPLE or CROSS selection is kept, so the menu acts on all of it.
            if (core != null && core.Select.Status != Enum_FBDSelectStatus.MULTIPLE && core.Select.Status != Enum_FBDSelectStatus.CROSS &&
                _HitTest(e.GetPosition(this), out row, out column))
                _Select(row, column, false);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (core == null)
                return;
            FBDViewRowCore row;
            FBDViewColumnCore column;
            bool hit = _HitTest(e.GetPosition(this), out row, out column);
            // While dragging, each move extends the selection to the hit cell, unless a wire is
            // being drawn.
            if (IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed && hit && !islinking)
                _Select(row, column, true);
            // The unit covering the hit cell, for unit rows only.
            FBDUnitModel unit = hit && column != null && row.Type == Enum_FBDViewRowType.Unit ? row.Network.GetChild(column.ID, row.Row) : null;
            // The tooltip shows the pin at the cell, or else the unit's first child value on that
            // row whose format is not EN.
            object value = unit?.GetPosValue(column.ID, row.Row) ?? (object)unit?.Children.FirstOrDefault(v => v.Format?.IsEn() == false && unit.Y + v.Y == row.Row);
            // Assigned only on a change, so the tooltip is not reset on every move.
            if (tooltip.Core != value)
                tooltip.Core = value;
        }

        /// <summary>
        /// Dropping a block that was dragged (MOVELINE) moves it there.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Capture is released on every left release, whether or not a wire was being drawn.
            ReleaseMouseCapture();
            if (islinking)
            {
                _LinkEnd(e.GetPosition(this));
                return;
            }
            FBDSelectModel sel = core?.Select;
            if (sel?.Status != Enum_FBDSelectStatus.MOVELINE || sel.MoveUnit == null || sel.Owner == null)
                return;
            FBDUnitModel unit = sel.MoveUnit;
            FBDNetworkModel net = sel.Owner;
            // sel.X and sel.Y are the target cell; the unit's own X and Y still hold its old
            // place.
            int x = sel.X, y = sel.Y;
            // The target must lie inside the network, on cells that are empty or covered by the
            // moved unit itself, so a shift that overlaps its own old cells is allowed. Otherwise
            // the selection returns to the unit where it was.
            bool free = x + unit.Width <= net.Width && y + unit.Height <= net.Height;
            for (int i = x; free && i < x + unit.Width; i++)
                for (int j = y; free && j < y + unit.Height; j++)
                    free = net.GetChild(i, j) == null || net.GetChild(i, j) == unit;
            if (free)
            {
                // The move is a single command, so one undo puts the unit back.
                FBDMoveUnitCommand cmd = new FBDMoveUnitCommand(core, unit, unit.Parent, net) { NewX = x, NewY = y };
                core.Execute(cmd);
                cmd.SelectRedo();
            }
            else
                sel.SelectClick(unit.Parent, unit.X, unit.Y);
            InvalidateVisual();
        }

        /// <summary>
        /// A press on the free cell a pin links through starts a wire: the points it may end on
        /// are shown.
        /// </summary>
        private void _LinkStart(FBDViewRowCore row, FBDViewColumnCore column)
        {
            // Only a press on an empty cell of a unit row can start a wire.
            if (row.Type != Enum_FBDViewRowType.Unit || column == null || row.Network.GetChild(column.ID, row.Row) != null)
                return;
            FBDViewPosition posi = new FBDViewPosition(row, column, 0, 0);
            // A link point found on the left is preferred to one on the right. It must allow
            // routing and must not already have a route.
            FBDValueModel val = posi.GetLeftLinkPoint() ?? posi.GetRightLinkPoint();
            if (val == null || !val.CanRoute() || val.IsRouteOccupied)
                return;
            FBDViewLinkPoint point = FBDUnitViewModel.LinkPoint;
            point.Val = val;
            point.Column = column;
            point.Row = row;
            islinking = true;
            for (int i = ystart; i <= YEnd; i++)
                rowitems[i].LinkPoint_Linking_Start();
        }

        /// <summary>
        /// Released on another point of the same network: the wire runs along the start row to
        /// the further column, then up or down to the end row, as one undoable step.
        /// </summary>
        private void _LinkEnd(Point p)
        {
            // Linking ends first, so an early return below cannot leave it switched on.
            islinking = false;
            FBDViewLinkPoint start = FBDUnitViewModel.LinkPoint;
            FBDNetworkModel net = start.Row?.Network;
            int c0 = start.Column?.ID ?? -1, r0 = start.Row?.Row ?? -1;
            FBDViewRowCore row;
            FBDViewColumnCore column;
            bool hit = _HitTest(p, out row, out column);
            // The wire may end only on a shown link point in the hit row and column.
            FBDViewLinkPoint end = hit ? row.LinkPoints.FirstOrDefault(l => l.Column == column) : null;
            // All rows leave linking mode, not just the visible ones, since the view may have
            // scrolled during the drag.
            for (int i = 0; i < rowitems.Count; i++)
                rowitems[i].LinkPoint_Linking_End();
            FBDUnitViewModel.LinkPoint_Remove();
            // Nothing is drawn for a release outside a link point, in another network, or on the
            // start cell itself.
            if (net == null || end == null || row.Network != net || (column.ID == c0 && row.Row == r0))
                return;
            int c1 = column.ID, r1 = row.Row;
            // The endpoints are swapped so the run goes left to right. The horizontal part then
            // lies on the left endpoint's row, and the vertical part in the right endpoint's
            // column. For example, start (6,1) and end (2,4) become c0 2, r0 4, c1 6, r1 1.
            if (c1 < c0)
            {
                int t = c0; c0 = c1; c1 = t;
                t = r0; r0 = r1; r1 = t;
            }
            // The horizontal run may only cross empty cells, horizontal lines, or the end unit at
            // either end of the run.
            for (int c = c0; c <= c1; c++)
            {
                FBDUnitModel unit = net.GetChild(c, r0);
                if (unit != null && !(unit is FBDHLineModel) && !((c == c0 || c == c1) && unit == end.Unit))
                    return;
            }
            int count = 0;
            // Each AddH and AddV is counted, so BackGroup merges them into one undo step. For
            // example, columns 2..6 and rows 1..3 give 5 + 3 = 8.
            for (int c = c0; c <= c1; c++, count++)
                core.AddH(net, c, r0);
            // Vertical pieces go in column c1, from the upper row up to but not including the
            // lower row.
            for (int r = Math.Min(r0, r1); r < Math.Max(r0, r1); r++, count++)
                core.AddV(net, c1, r);
            core.BackGroup(count);
            core.Select.SelectClick(net, c1, r1);
            InvalidateVisual();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (core == null || e.Handled)
                return;
            FBDSelectModel sel = core.Select;
            bool ctrl = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            bool shift = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
            // While a property box is open, the arrow, Delete and undo keys are left to the box or
            // the list.
            bool editing = FBDUnitViewModel.PropTextBox != null;
            // The key is marked handled up front; each case that does not act resets this, so the
            // key goes on to other handlers.
            e.Handled = true;
            try
            {
                switch (e.Key)
                {
                    // Ctrl, then Shift, then no modifier choose the selection call; while editing,
                    // the caret keeps the key.
                    case Key.Left: if (editing) e.Handled = false; else if (ctrl) sel.LineLeft(); else if (shift) sel.ExpandLeft(); else sel.MoveLeft(); break;
                    case Key.Right: if (editing) e.Handled = false; else if (ctrl) sel.LineRight(); else if (shift) sel.ExpandRight(); else sel.MoveRight(); break;
                    // Up and Down move through the completion list while it is shown; otherwise
                    // they move the selection as the other arrows do.
                    case Key.Up: if (editing && listbox.IsVisible) listbox.MoveSelection(-1); else if (ctrl) sel.LineUp(); else if (shift) sel.ExpandUp(); else sel.MoveUp(); break;
                    case Key.Down: if (editing && listbox.IsVisible) listbox.MoveSelection(1); else if (ctrl) sel.LineDown(); else if (shift) sel.ExpandDown(); else sel.MoveDown(); break;
                    // Enter commits an open box, or opens one on the selection.
                    case Key.Enter: if (editing) CommitTextBox(); else OpenTextBox(); break;
                    // Escape drops the box without writing it.
                    case Key.Escape: CloseTextBox(); break;
                    case Key.Delete: if (editing) e.Handled = false; else DeleteSelection(); break;
                    // Undo and redo go through the core only when no box is open.
                    case Key.Z: if (ctrl && !editing) core.Undo(); else e.Handled = false; break;
                    case Key.Y: if (ctrl && !editing) core.Redo(); else e.Handled = false; break;
                    default: e.Handled = false; break;
                }
            }
            catch (FBDException ex)
            {
                App.IFParent?.ShowError(ex.Message);
            }
            InvalidateVisual();
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            // Typing a printable character on a single selected cell opens the box. The event is
            // not marked handled here.
            if (FBDUnitViewModel.PropTextBox == null && core?.Select.Status == Enum_FBDSelectStatus.SINGLE && e.Text.Length > 0 && !char.IsControl(e.Text[0]))
                OpenTextBox();
        }

        private void OnSelectChanged(object sender, EventArgs e)
        {
            FBDSelectModel sel = core.Select;
            FBDUnitViewModel.ViewInsert_Remove();
            if (sel.Status == Enum_FBDSelectStatus.CROSS && sel.Owner?.ViewInfo?.TitleBlock != null)
            {
                // The marker goes on the title row of the network at index Owner.ID - N0, clamped
                // at 0. For example, owner 5 with N0 2 marks network 3.
                int id = sel.Parent.Children[Math.Max(0, sel.Owner.ID - sel.N0)].ViewInfo.TitleBlock.Start;
                FBDUnitViewModel.ViewInsert_Add(rowitems[id]);
            }
        }

        #endregion

        #region Edit

        /// <summary>
        /// Opens the property box on the selected pin, block cell or label cell.
        /// </summary>
        public void OpenTextBox()
        {
            FBDSelectModel sel = core?.Select;
            if (sel?.Owner == null)
                return;
            // A TABLE selection opens a label box, but only when the label is among the table rows
            // shown.
            if (sel.Status == Enum_FBDSelectStatus.TABLE)
            {
                int id = GetTableRowID(sel.Owner, sel.Y);
                if (id < 0 || sel.X >= columnitems.Count)
                    return;
                // This box is bound to the label rather than to a pin, so no completion list is
                // opened for it.
                FBDUnitViewModel.PropTextBox_Add(rowitems[id], columnitems[sel.X]);
                FBDUnitViewModel.PropTextBox.Label = sel.Owner.Labels[sel.Y];
                return;
            }
            if (sel.Status != Enum_FBDSelectStatus.SINGLE || sel.X >= columnitems.Count)
                return;
            int rid = GetUnitRowID(sel.Owner, sel.Y);
            if (rid < 0)
                return;
            FBDValueModel val = sel.SelectedItem as FBDValueModel;
            FBDUnitModel unit = sel.SelectedItem as FBDUnitModel;
            // For a unit, the pin at the cell is used, or else the first non-EN value on that row
            // that cannot be routed.
            if (val == null && unit != null)
                val = unit.GetPosValue(sel.X, sel.Y) ?? unit.Children.FirstOrDefault(v => v.Format?.IsEn() == false && !v.Format.CanRoute && unit.Y + v.Y == sel.Y);
            if (val == null)
                return;
            FBDUnitViewModel.PropTextBox_Add(rowitems[rid], columnitems[sel.X], val);
            // The box's text feeds the completion list until CloseTextBox unhooks the handler.
            FBDUnitViewModel.PropTextBox.TextChanged += OnPropTextChanged;
            _OpenListBox(val);
        }

        public int GetTableRowID(FBDNetworkModel net, int label)
        {
            FBDNetworkViewInfo info = net?.ViewInfo;
            if (info?.TableBlock == null)
                return -1;
            int id = info.TableBlock.Start + 1 + label - info.TableLineStart;
            // Only labels inside the shown window of the table give a row. The header row and
            // labels scrolled out give -1; for example, Start 30 and TableLineStart 4 give row 31
            // for label 4, and -1 for label 3.
            return id > info.TableBlock.Start && id <= info.TableBlock.End ? id : -1;
        }

        /// <summary>
        /// Writes a pin's new text through an undoable command and closes the box.
        /// </summary>
        public void CommitTextBox()
        {
            FBDViewTextBox textbox = FBDUnitViewModel.PropTextBox;
            if (textbox == null)
                return;
            FBDValueModel val = textbox.Val;
            string text = textbox.Text;
            bool ismonitor = textbox.IsMonitor();
            bool iscomment = textbox.Row != null && textbox.IsComment();
            // Edits go through commands so they can be undone: pin text when it changed in a box
            // that is neither a monitor nor a comment box, and comment text when it changed.
            // Monitor and table boxes write their value instead.
            if (val != null && !ismonitor && !iscomment && val.Parent != null && text != val.Text)
                core.Execute(new FBDReplaceValueCommand(val.Parent, val.Parent.Children.IndexOf(val), text));
            else if (val != null && iscomment && text != val.Comment)
                core.Execute(new FBDReplaceValueCommentCommand(val.Parent, val.Parent.Children.IndexOf(val), text));
            else if (val != null && ismonitor)
                textbox.UpdateWrite();
            else if (textbox.Row?.Type == Enum_FBDViewRowType.Table)
                textbox.UpdateWrite();
            // The box is closed whatever happened, including when nothing changed.
            CloseTextBox();
        }

        public void CloseTextBox()
        {
            FBDViewTextBox textbox = FBDUnitViewModel.PropTextBox;
            if (textbox != null)
                textbox.TextChanged -= OnPropTextChanged;
            // The list is hidden and emptied, so the next box starts without stale groups.
            listbox.Visibility = Visibility.Collapsed;
            listbox.ClearGroups();
            FBDUnitViewModel.PropTextBox_Remove();
            textboxcore?.Dispose();
            textboxcore = null;
            // Focus returns to the diagram, so keys reach OnKeyDown again.
            Focus();
            InvalidateVisual();
        }

        /// <summary>
        /// Deletes the selected blocks through an undoable command.
        /// </summary>
        public void DeleteSelection()
        {
            core.Edit(FBDContextMenuCommand.Remove);
        }

        /// <summary>
        /// The completion list under the box: the project's commented or named addresses, a group
        /// for each kind.
        /// </summary>
        private void _OpenListBox(FBDValueModel val)
        {
            listbox.ClearGroups();
            // Without the project's value manager, no list is shown.
            ValueManager manager = core.Project?.ValueManager as ValueManager;
            if (manager == null)
                return;
            // Addresses are grouped by the base of their prototype; entries without a prototype
            // are left out.
            foreach (var infos in manager.Infos.Where(i => i.Prototype != null).GroupBy(i => i.Prototype.Base))
            {
                FBDViewListBoxValueGroup group = new FBDViewListBoxValueGroup(infos.Key);
                foreach (ValueInfo info in infos)
                    group.Items.Add(new FBDViewListBoxValueCore(group, info));
                listbox.AddGroup(group);
            }
            if (!listbox.Groups.Any())
                return;
            FBDViewTextBox textbox = FBDUnitViewModel.PropTextBox;
            // Placed one unit height below the top of the edited cell's row. These are the rows'
            // own coordinates, which match the list's canvas in the same grid row.
            Canvas.SetLeft(listbox, FBDUnitViewModel.GetActualX(val.Parent.Parent, textbox.Column.ID));
            Canvas.SetTop(listbox, GetUnitRowY(val.Parent.Parent, textbox.Row.Row) + FBDUnitViewModel.UnitHeight);
            listbox.InputText = textbox.Text;
            listbox.Visibility = Visibility.Visible;
        }

        private void OnPropTextChanged(object sender, TextChangedEventArgs e)
        {
            listbox.InputText = FBDUnitViewModel.PropTextBox?.Text;
        }

        private void OnListBoxClick(object sender, FBDViewListBoxClickEventArgs e)
        {
            FBDViewTextBox textbox = FBDUnitViewModel.PropTextBox;
            if (textbox == null || e.ClickedItem?.Word == null)
                return;
            // The chosen word replaces the text and is committed at once.
            textbox.Text = e.ClickedItem.Word.ToString();
            CommitTextBox();
        }

        #endregion
    }
}
