/*
 * Builds a flat list of text lines from a ladder diagram and its networks, and shows it in a list
 * box that renders each item with a TextLineBaseView. Each line's ID is its index in that list.
 * The list is rebuilt whole whenever the diagram, its networks or their expand state change. As
 * views are created and removed, the shown line that draws each multi-line block is tracked in the
 * Core text infos. Mouse handlers move the cursor and stretch the selection, and redraws go only
 * to lines that have a view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The editable text-line view of a ladder diagram: one line per title, ladder block and
    /// comment block, built from Core. The first shown line of each title or row draws it; the
    /// view keeps a cursor (SelectRect) and a selection (SelectArea), handles the expand boxes and
    /// keeps its scroll position in Core.
    /// </summary>
    public class TextLineDiagramViewModel : UserControl, ITextLineDiagramViewModel, ILadderDiagramViewModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Guards Dispose so the teardown runs once.
        /// </summary>
        private bool isdisposed;
        /// <summary>
        /// Set only through Core, which subscribes to and unsubscribes from the diagram and its
        /// networks.
        /// </summary>
        private LadderDiagramModel core;
        /// <summary>
        /// Replaced, not mutated, by RefreshAll; each item's ID is the count at the time it was
        /// added, which IsCurrent relies on.
        /// </summary>
        private List<TextLineBaseInfo> items;
        private TextLineDiagramItemPanel itempanel;
        private TextLineDiagramHintCanvas hintcanvas;
        private TextLineVerticalScrollHint scrollhint;
        private SelectRectCore selectrect;
        private SelectAreaCore selectarea;
        private TextLineSelectRectInfo selectrectinfo;
        private TextLineSelectAreaInfo selectareainfo;
        /// <summary>
        /// True from a left press on a unit or comment line until the button goes up or a move
        /// arrives without it.
        /// </summary>
        private bool isdragging;

        public TextLineDiagramViewModel()
        {
            items = new List<TextLineBaseInfo>();
            selectrect = new SelectRectCore();
            selectarea = new SelectAreaCore();
            // Each info gets this view and the cursor or selection object it reports on.
            selectrectinfo = new TextLineSelectRectInfo(this);
            selectareainfo = new TextLineSelectAreaInfo(this);
            selectrectinfo.Core = selectrect;
            selectareainfo.Core = selectarea;

            ListBox listbox = new ListBox();
            // The binding resolves against DataContext, which is set to this at the end of the
            // constructor. Because Items is a plain List, a new list is shown only after the
            // "Items" change notification.
            listbox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            listbox.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(TextLineDiagramItemPanel)));
            listbox.ItemTemplate = new DataTemplate(typeof(TextLineBaseInfo)) { VisualTree = new FrameworkElementFactory(typeof(TextLineBaseView)) };
            Style itemstyle = new Style(typeof(ListBoxItem));
            // Zero padding keeps the lines stacked without gaps between items.
            itemstyle.Setters.Add(new Setter(PaddingProperty, new Thickness(0)));
            listbox.ItemContainerStyle = itemstyle;
            // With virtualization, a line can have no View while it is off screen, and the
            // first-line tracking below handles that case.
            VirtualizingStackPanel.SetIsVirtualizing(listbox, true);
            ScrollViewer.SetCanContentScroll(listbox, true);
            // ScrollChanged bubbles up from the list box's own ScrollViewer.
            listbox.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
            scrollhint = new TextLineVerticalScrollHint(this);
            Grid grid = new Grid();
            grid.Children.Add(listbox);
            // Not hit-test visible, so the mouse reaches the list beneath the hint canvas.
            grid.Children.Add(new TextLineDiagramHintCanvas() { IsHitTestVisible = false });
            grid.Children.Add(scrollhint);
            Content = grid;
            DataContext = this;
        }

        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// Setting Core to null first unhooks the diagram and its networks, disposes their text
        /// infos and empties Items. Only then are the helpers disposed.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            Core = null;
            scrollhint.Dispose();
            selectrectinfo.Dispose();
            selectareainfo.Dispose();
            selectrect.Dispose();
            selectarea.Dispose();
            DataContext = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// The diagram shown. Its text infos live while it is shown here, and View points back.
        /// </summary>
        public LadderDiagramModel Core
        {
            get { return core; }
            set
            {
                if (core == value) return;
                LadderDiagramModel old = core;
                // The field is null while the old diagram is torn down, so any handler that checks
                // core sees no diagram.
                core = null;
                if (old != null)
                {
                    old.PropertyChanged -= OnCorePropertyChanged;
                    ((INotifyCollectionChanged)old.Children).CollectionChanged -= OnCoreChildrenChanged;
                    foreach (LadderNetworkModel network in old.Children)
                        Detach(network);
                    old.TextInfo?.Dispose();
                    old.TextInfo = null;
                    // View is cleared only if it still points here, so a view that took the
                    // diagram over keeps it.
                    if (old.View == this) old.View = null;
                }
                core = value;
                if (core != null)
                {
                    // TextInfo must exist before RefreshAll, which casts core.TextInfo to
                    // TextLineDiagramInfo. Events are subscribed last, after every network is
                    // attached.
                    core.View = this;
                    core.TextInfo = new TextLineDiagramInfo(this, core);
                    foreach (LadderNetworkModel network in core.Children)
                        Attach(network);
                    core.PropertyChanged += OnCorePropertyChanged;
                    ((INotifyCollectionChanged)core.Children).CollectionChanged += OnCoreChildrenChanged;
                }
                // This also runs for null, which leaves Items empty.
                RefreshAll();
            }
        }

        /// <summary>
        /// The cast throws for a model that is not a LadderDiagramModel; null passes through to the
        /// setter.
        /// </summary>
        IModel IViewModel.Core { get { return Core; } set { Core = (LadderDiagramModel)value; } }

        IViewModel IViewModel.ViewParent { get { return null; } }

        public TextLineDiagramItemPanel ItemPanel { get { return itempanel; } set { itempanel = value; } }

        public TextLineDiagramHintCanvas HintCanvas { get { return hintcanvas; } set { hintcanvas = value; } }

        public IList<TextLineBaseInfo> Items { get { return items; } }

        public SelectRectCore SelectRect { get { return selectrect; } }
        ISelectRectCore ILadderDiagramViewModel.SelectRect { get { return selectrect; } }
        public SelectAreaCore SelectArea { get { return selectarea; } }
        ISelectAreaCore ILadderDiagramViewModel.SelectArea { get { return selectarea; } }
        public TextLineSelectRectInfo SelectRectInfo { get { return selectrectinfo; } }
        public TextLineSelectAreaInfo SelectAreaInfo { get { return selectareainfo; } }

        /// <summary>
        /// RefreshAll casts each network's TextInfo to TextLineNetworkInfo, so every network in
        /// Children must be attached first.
        /// </summary>
        private void Attach(LadderNetworkModel network)
        {
            network.TextInfo = new TextLineNetworkInfo(this, network);
            network.Changed += OnNetworkChanged;
        }

        private void Detach(LadderNetworkModel network)
        {
            network.Changed -= OnNetworkChanged;
            network.TextInfo?.Dispose();
            network.TextInfo = null;
        }

        /// <summary>
        /// Builds the lines again: the diagram title (with its description while expanded), then
        /// for each network its title (with its description while the brief is expanded) and, while
        /// expanded, each row and extension row with its comment lines in comment mode; then the
        /// new-network lines and the end mark.
        /// </summary>
        public void RefreshAll()
        {
            // The old list is kept until after the change notification, so its items are disposed
            // only once the list box has switched to the new list.
            List<TextLineBaseInfo> old = items;
            items = new List<TextLineBaseInfo>();
            if (core != null)
            {
                TextLineDiagramInfo dinfo = (TextLineDiagramInfo)core.TextInfo;
                // The number of title lines is one plus the description's text lines while
                // expanded. With a 3-line description, that makes 4 items with blocks 0 to 3;
                // collapsed, it is 1 item.
                int blocksize = 1 + (core.IsHeaderIsExpanded ? dinfo.FTComment.LineNumber : 0);
                for (int b = 0; b < blocksize; b++)
                    items.Add(new TextLineBaseInfo(items.Count, TextLineBaseInfo.Types.Diagram_Title, core, blocksize, b));
                foreach (LadderNetworkModel network in core.Children)
                {
                    TextLineNetworkInfo ninfo = (TextLineNetworkInfo)network.TextInfo;
                    blocksize = 1 + (network.IsBriefExpand ? ninfo.FTComment.LineNumber : 0);
                    for (int b = 0; b < blocksize; b++)
                        items.Add(new TextLineBaseInfo(items.Count, TextLineBaseInfo.Types.Network_Title, network, -1, blocksize, b));
                    if (!network.IsExpand) continue;
                    // Bounded by both the row count and the text info's children, so a mismatch
                    // never indexes past either.
                    for (int row = 0; row < network.RowCount && row < ninfo.Children.Count; row++)
                    {
                        TextLineLineInfo line = ninfo.Children[row];
                        AddRow(network, line);
                        // Extension rows follow their main row, each with its own unit and comment
                        // lines.
                        foreach (TextLineLineInfo ex in line.Exs)
                            AddRow(network, ex);
                    }
                }
                // These closing lines are added only when a diagram is shown.
                items.Add(new TextLineBaseInfo(items.Count, TextLineBaseInfo.Types.NewNetwork, core, 1, 0));
                items.Add(new TextLineBaseInfo(items.Count, TextLineBaseInfo.Types.NewLine, this));
                items.Add(new TextLineBaseInfo(items.Count, TextLineBaseInfo.Types.EndOfItems, this));
            }
            InvokePropertyChanged("Items");
            foreach (TextLineBaseInfo info in old)
                info.Dispose();
        }

        private void AddRow(LadderNetworkModel network, TextLineLineInfo line)
        {
            // One item is added per text line of the block, and comment items follow only in
            // comment mode. For example, BlockSize 2, CommentBlockSize 1 and SpCmtSize 2 give 2
            // unit items and then 3 comment items.
            int blocksize = line.BlockSize;
            for (int b = 0; b < blocksize; b++)
                items.Add(new TextLineBaseInfo(items.Count, TextLineBaseInfo.Types.Unit, network, line.Row, blocksize, b, line.RowEx));
            if (!network.IsCommentMode) return;
            blocksize = line.CommentBlockSize + line.SpCmtSize;
            for (int b = 0; b < blocksize; b++)
                items.Add(new TextLineBaseInfo(items.Count, TextLineBaseInfo.Types.Comment, network, line.Row, blocksize, b, line.RowEx));
        }

        /// <summary>
        /// The row (or extension row) that a unit or comment line belongs to.
        /// </summary>
        private static TextLineLineInfo GetLine(TextLineBaseInfo info)
        {
            TextLineNetworkInfo ninfo = info.Network?.TextInfo as TextLineNetworkInfo;
            // Returns null for a row, or an extension index, outside the text info's range; a
            // negative RowEx means the main row.
            if (ninfo == null || info.Row < 0 || info.Row >= ninfo.Children.Count) return null;
            TextLineLineInfo line = ninfo.Children[info.Row];
            if (info.RowEx < 0) return line;
            return info.RowEx < line.Exs.Count ? line.Exs[info.RowEx] : null;
        }

        private static TextLineBaseInfo GetFirst(TextLineBaseInfo info)
        {
            // Only titles, unit lines and comment lines have a stored first line; other types get
            // null.
            switch (info.Type)
            {
                case TextLineBaseInfo.Types.Diagram_Title: return (info.Diagram?.TextInfo as TextLineDiagramInfo)?.First;
                case TextLineBaseInfo.Types.Network_Title: return (info.Network?.TextInfo as TextLineNetworkInfo)?.First;
                case TextLineBaseInfo.Types.Unit: return GetLine(info)?.FirstUnit;
                case TextLineBaseInfo.Types.Comment: return GetLine(info)?.FirstComment;
                default: return null;
            }
        }

        private static void SetFirst(TextLineBaseInfo info, TextLineBaseInfo first)
        {
            // Other types store nothing, matching GetFirst.
            switch (info.Type)
            {
                case TextLineBaseInfo.Types.Diagram_Title:
                    TextLineDiagramInfo dinfo = info.Diagram?.TextInfo as TextLineDiagramInfo;
                    if (dinfo != null) dinfo.First = first;
                    break;
                case TextLineBaseInfo.Types.Network_Title:
                    TextLineNetworkInfo ninfo = info.Network?.TextInfo as TextLineNetworkInfo;
                    if (ninfo != null) ninfo.First = first;
                    break;
                case TextLineBaseInfo.Types.Unit:
                    TextLineLineInfo uline = GetLine(info);
                    if (uline != null) uline.FirstUnit = first;
                    break;
                case TextLineBaseInfo.Types.Comment:
                    TextLineLineInfo cline = GetLine(info);
                    if (cline != null) cline.FirstComment = first;
                    break;
            }
        }

        private static bool IsCurrent(IList<TextLineBaseInfo> items, TextLineBaseInfo info)
        {
            // True only if this exact info sits at its ID in the list, so infos from a replaced
            // list fail.
            return items != null && info != null && info.ID >= 0 && info.ID < items.Count && items[info.ID] == info;
        }

        /// <summary>
        /// A shown line of items (whose IDs are their indexes) becomes the one that draws its
        /// title or row when it lies above the one drawing it now, or when that one is no longer
        /// shown. The compare view links its lines the same way.
        /// </summary>
        public static void ViewCreated(IList<TextLineBaseInfo> items, TextLineBaseInfo info)
        {
            // For example, take a block at IDs 10 to 12. If 12's view is created first, 12 becomes
            // first. When 11 appears later, 12 is still current but 12 <= 11 is false, so 11 takes
            // over and 12 is redrawn.
            if (!IsCurrent(items, info)) return;
            TextLineBaseInfo first = GetFirst(info);
            // A first line left over from an earlier list of items gives way at once.
            if (first != null && first.View != null && IsCurrent(items, first) && first.ID <= info.ID) return;
            SetFirst(info, info);
            // The old first line is redrawn so it stops drawing the block, and the new one is
            // redrawn to draw it.
            first?.View?.Update();
            info.View?.Update();
        }

        /// <summary>
        /// When the drawing line leaves the screen, the next shown block of the same title or row
        /// takes over.
        /// </summary>
        public static void ViewRemoved(IList<TextLineBaseInfo> items, TextLineBaseInfo info)
        {
            // Only the line drawing its block hands over; other lines leave unnoticed.
            if (!IsCurrent(items, info) || GetFirst(info) != info) return;
            // For example, with ID 12 and Block 2, the block starts at 10, and its BlockSize items
            // from there are searched.
            int start = info.ID - info.Block;
            TextLineBaseInfo next = null;
            for (int i = start; i < start + info.BlockSize && i < items.Count; i++)
            {
                if (items[i] != info && items[i].View != null)
                {
                    next = items[i];
                    break;
                }
            }
            // If no other line of the block is shown, first becomes null, and the next view
            // created for the block takes over in ViewCreated.
            SetFirst(info, next);
            next?.View?.Update();
        }

        public void InvokeViewCreated(ITextLineBaseInfo info)
        {
            ViewCreated(items, info as TextLineBaseInfo);
        }

        public void InvokeViewRemoved(ITextLineBaseInfo info)
        {
            ViewRemoved(items, info as TextLineBaseInfo);
        }

        public void InvokeMouseDown(ITextLineColumnInfo cinfo, MouseButtonEventArgs e)
        {
            TextLineColumnInfo c = cinfo as TextLineColumnInfo;
            TextLineBaseInfo info = c?.Line;
            // Only the left button acts; other buttons are ignored.
            if (info == null || core == null || e.ChangedButton != MouseButton.Left) return;
            LadderNetworkModel network = info.Network as LadderNetworkModel;
            switch (info.Type)
            {
                case TextLineBaseInfo.Types.Diagram_Title:
                    if (!c.IsInExpand) return;
                    // Expanding changes the number of title lines, so the list is rebuilt.
                    core.IsHeaderIsExpanded = !core.IsHeaderIsExpanded;
                    RefreshAll();
                    break;
                case TextLineBaseInfo.Types.Network_Title:
                    if (network == null) return;
                    // The expand box wins over the brief box; a click on neither changes nothing.
                    if (c.IsInExpand)
                        network.IsExpand = !network.IsExpand;
                    else if (c.IsInBriefExpand)
                        network.IsBriefExpand = !network.IsBriefExpand;
                    else
                        return;
                    RefreshAll();
                    break;
                case TextLineBaseInfo.Types.Unit:
                case TextLineBaseInfo.Types.Comment:
                    // A negative X means the press landed outside the cells.
                    if (network == null || c.X < 0) return;
                    // The selection is anchored at the pressed cell, and the cursor moves there. A
                    // press on a comment line selects the cell of the same row.
                    selectarea.Release();
                    selectarea.Set(network.ID, c.X, info.Row);
                    selectrect.Move(network, c.X, info.Row);
                    isdragging = true;
                    break;
                case TextLineBaseInfo.Types.NewNetwork:
                case TextLineBaseInfo.Types.NewLine:
                    selectarea.Release();
                    selectrect.MoveToNewNetwork();
                    break;
            }
        }

        public void InvokeMouseUp(ITextLineColumnInfo cinfo, MouseButtonEventArgs e)
        {
            // Any button going up ends a drag.
            isdragging = false;
        }

        /// <summary>
        /// Dragging with the left button stretches the selection from where the button went down.
        /// </summary>
        public void InvokeMouseMove(ITextLineColumnInfo cinfo, MouseEventArgs e)
        {
            TextLineColumnInfo c = cinfo as TextLineColumnInfo;
            TextLineBaseInfo info = c?.Line;
            // If the button went up where no mouse-up reached this view, the first move without it
            // ends the drag.
            if (!isdragging || e.LeftButton != MouseButtonState.Pressed)
            {
                isdragging = false;
                return;
            }
            if (info?.Network == null || c.X < 0) return;
            if (info.Type != TextLineBaseInfo.Types.Unit && info.Type != TextLineBaseInfo.Types.Comment) return;
            // While the pointer is on the cursor's own cell, the area is left as it is.
            if (info.Network.ID == selectrect.Parent?.ID && c.X == selectrect.X && info.Row == selectrect.Y) return;
            // The area stretches from the anchor set on the press to the cell under the pointer.
            selectarea.Move(info.Network.ID, c.X, info.Row);
        }

        public void InvokeMouseLeave(ITextLineColumnInfo cinfo, MouseEventArgs e)
        {
        }

        public void InvokeMouseEnter(ITextLineColumnInfo cinfo, MouseEventArgs e)
        {
        }

        public void InvokeMouseWheel(ITextLineColumnInfo cinfo, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// A double click on a unit opens its property dialog.
        /// </summary>
        public void InvokeDoubleClick(ITextLineColumnInfo cinfo, MouseEventArgs e)
        {
            TextLineColumnInfo c = cinfo as TextLineColumnInfo;
            TextLineBaseInfo info = c?.Line;
            // Only unit lines open the dialog; comment lines do not.
            if (info?.Type != TextLineBaseInfo.Types.Unit || c.X < 0) return;
            LadderUnitModel unit = (info.Network as LadderNetworkModel)?.GetChild(c.X, info.Row);
            if (unit != null) core?.IFParent?.ShowElementPropertyDialog(unit);
        }

        /// <summary>
        /// Redraws the selection on the shown lines after the selection changed.
        /// </summary>
        public void Update(TextLineSelectAreaInfo info)
        {
            // Lines inside either the old or the new area are redrawn, so cells that left the
            // selection are cleared as well.
            foreach (TextLineBaseInfo item in items.Where(i => i.View != null))
                if (info.OldArea?.Contain(item) == true || info.NewArea?.Contain(item) == true)
                    item.View.UpdateSelect();
        }

        /// <summary>
        /// Redraws the cursor on the lines it left and the lines it entered.
        /// </summary>
        public void Update(TextLineSelectRectInfo info)
        {
            foreach (TextLineBaseInfo item in items.Where(i => i.View != null))
                if (info.OldRect?.Contain(item) == true || info.NewRect?.Contain(item) == true)
                    item.View.UpdateSelect();
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (core == null) return;
            // Offsets are stored on the diagram, so its scroll position stays with it.
            core.HorizontalOffset = e.HorizontalOffset;
            core.VerticalOffset = e.VerticalOffset;
        }

        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only these properties change the lines; others are ignored.
                case "IsCommentMode":
                case "Brief":
                case "Description":
                    RefreshAll();
                    break;
            }
        }

        private void OnCoreChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed networks are detached before added ones are attached, so a replaced network
            // does not keep its handler.
            if (e.OldItems != null)
                foreach (LadderNetworkModel network in e.OldItems)
                    Detach(network);
            if (e.NewItems != null)
                foreach (LadderNetworkModel network in e.NewItems)
                    Attach(network);
            RefreshAll();
        }

        private void OnNetworkChanged(LadderNetworkModel sender, LadderNetworkChangedEventArgs e)
        {
            (sender.TextInfo as TextLineNetworkInfo)?.Update();
            RefreshAll();
        }
    }
}
