/*
 * A pooled WPF TextBox that edits diagram comments, network comments, unit values and label table
 * cells in place on a canvas. Create takes a box from a static free list and Dispose puts it back,
 * clearing Row and Column so its model hooks are dropped. Setting Row, Column, Val or Label hooks
 * model change events, then calls UpdateLocation to place and size the box by row type and
 * UpdateRead to copy model text into Text. UpdateWrite copies Text back: comment rows write on
 * every change, table rows on lost focus, and unit rows only when a caller invokes it. Two flags
 * stop a read and a write from re-entering each other.
 */
using SolmeLin.Core.Models;
using SolmeLin.Utility;
using ICSharpCode.AvalonEdit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Implements IDisposable so that Dispose returns the box to the pool instead of ending its
    /// life.
    /// </summary>
    public class FBDViewTextBox:TextBox,IDisposable
    {
        /// <summary>
        /// Every instance ever created is added here and never removed, so pooled boxes stay
        /// referenced for the life of the process.
        /// </summary>
        private static List<FBDViewTextBox> List = new List<FBDViewTextBox>();
        /// <summary>
        /// Head of a singly linked free list threaded through freenext; null means the pool is
        /// empty and Create must allocate.
        /// </summary>
        private static FBDViewTextBox FreeEntry = null;
        /// <summary>
        /// Re-entry guards: UpdateRead assigns Text, which raises OnTextChanged and so UpdateWrite,
        /// and a write can raise model PropertyChanged and so UpdateRead; each method returns at
        /// once while either flag is set.
        /// </summary>
        private bool isreadupdate = false, iswriteupdate = false;
        /// <summary>
        /// True while the box sits in the free list, so a second Dispose cannot push it twice and
        /// make Create hand out the same box twice.
        /// </summary>
        private bool isdisposed = false;
        private FBDViewTextBox freenext;
        /// <summary>
        /// Pops the most recently disposed box, or allocates one when the list is empty. Example:
        /// with an empty pool a new box is added to List, becomes FreeEntry, and is popped again at
        /// once, leaving FreeEntry as its freenext, which is null.
        /// </summary>
        public static FBDViewTextBox Create()
        {
            if (FreeEntry == null)
            {
                FreeEntry = new FBDViewTextBox();
                List.Add(FreeEntry);
            }
            FBDViewTextBox textbox = FreeEntry;
            FreeEntry = FreeEntry.freenext;
            // Cleared so that the next Dispose of this box is not ignored.
            textbox.isdisposed = false;
            return textbox;
        }
        public static void Dispose(FBDViewTextBox textbox)
        {
            // The box held by FBDUnitViewModel.PropTextBox is removed through FBDUnitViewModel and
            // returns before being marked or cleared, so it never enters the free list by this
            // path.
            if (textbox == FBDUnitViewModel.PropTextBox)
            {
                FBDUnitViewModel.PropTextBox_Remove();

                return;
            }
            if (textbox.isdisposed) return;
            textbox.isdisposed = true;
            // Setting Row and Column to null runs OnRowChanged and OnColumnChanged with no new
            // value, which unhooks the size and comment handlers and clears the row's and column's
            // TextBox back-references.
            textbox.Row = null;
            textbox.Column = null;
            // Pushes onto the head of the list, so reuse is last in, first out.
            textbox.freenext = FreeEntry;
            FreeEntry = textbox;
        }
        public FBDViewTextBox() : base()
        {
            // Hooked once for the whole life of the instance, so a pooled box runs OnLoaded again
            // each time it is put back into a visual tree.
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }
        public void Dispose()
        {
            // Forwards to the static method so the PropTextBox and double-dispose rules apply to
            // calls through IDisposable too.
            Dispose(this);
        }
        /// <summary>
        /// WPF invokes the change callback only when the stored value actually changes, so
        /// assigning the same row again does not rehook or relayout.
        /// </summary>
        public static readonly DependencyProperty RowProperty = DependencyProperty.Register("Row", typeof(FBDViewRowCore), typeof(FBDViewTextBox), new PropertyMetadata(null, OnPropertyChanged_Row));
        public FBDViewRowCore Row
        {
            get { return (FBDViewRowCore)GetValue(RowProperty); }
            set { SetValue(RowProperty, value); }
        }
        private static void OnPropertyChanged_Row(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Static callbacks forward to the virtual instance method so subclasses can override
            // the reaction.
            if (d is FBDViewTextBox) ((FBDViewTextBox)d).OnRowChanged(e);
        }
        protected virtual void OnRowChanged(DependencyPropertyChangedEventArgs e)
        {
            // The old row's handlers must be removed while its Parent, Diagram and Network can
            // still be reached, or the old view and models would keep calling this box.
            if (e.OldValue is FBDViewRowCore)
            {
                FBDViewRowCore oldrow = (FBDViewRowCore)e.OldValue;
                if (oldrow.Parent != null) oldrow.Parent.SizeChanged -= OnViewSizeChanged;
                if (oldrow.Diagram != null) oldrow.Diagram.PropertyChanged -= OnCoreDiagramPropertyChanged;
                if (oldrow.Network != null) oldrow.Network.PropertyChanged -= OnCoreNetworkPropertyChanged;
                // Row and box keep a one-to-one back-reference, which is cleared on the old row
                // and set on the new one.
                oldrow.TextBox = null;
            }
            if (e.NewValue is FBDViewRowCore)
            {
                FBDViewRowCore newrow = (FBDViewRowCore)e.NewValue;
                // A resize of the diagram view runs OnViewSizeChanged, which recomputes position
                // and the comment MaxWidth.
                if (newrow.Parent != null) newrow.Parent.SizeChanged += OnViewSizeChanged;
                if (newrow.Diagram != null) newrow.Diagram.PropertyChanged += OnCoreDiagramPropertyChanged;
                if (newrow.Network != null) newrow.Network.PropertyChanged += OnCoreNetworkPropertyChanged;
                newrow.TextBox = this;
            }
            // Placement and source text both depend on the row type, so both are recomputed after
            // any row change.
            UpdateLocation();
            UpdateRead();
        }
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register("Column", typeof(FBDViewColumnCore), typeof(FBDViewTextBox), new PropertyMetadata(null, OnPropertyChanged_Column));
        public FBDViewColumnCore Column
        {
            get { return (FBDViewColumnCore)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }
        private static void OnPropertyChanged_Column(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewTextBox) ((FBDViewTextBox)d).OnColumnChanged(e);
        }
        protected virtual void OnColumnChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is FBDViewColumnCore)
            {
                ((FBDViewColumnCore)e.OldValue).TextBox = null;
            }
            if (e.NewValue is FBDViewColumnCore)
            {
                ((FBDViewColumnCore)e.NewValue).TextBox = this;
            }
            // Column.ID decides the X position of unit and table cells and which label field a
            // table cell shows.
            UpdateLocation();
            UpdateRead();
        }
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(FBDUnitModel), typeof(FBDViewTextBox), new PropertyMetadata(null, OnPropertyChanged_Unit));
        public FBDUnitModel Unit
        {
            get { return (FBDUnitModel)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }
        private static void OnPropertyChanged_Unit(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewTextBox) ((FBDViewTextBox)d).OnUnitChanged(e);
        }
        protected virtual void OnUnitChanged(DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// The value whose Text, Comment or ShowValue a unit row edits.
        /// </summary>
        public static readonly DependencyProperty ValProperty = DependencyProperty.Register("Val", typeof(FBDValueModel), typeof(FBDViewTextBox), new PropertyMetadata(null, OnPropertyChanged_Val));
        public FBDValueModel Val
        {
            get { return (FBDValueModel)GetValue(ValProperty); }
            set { SetValue(ValProperty, value); }
        }
        private static void OnPropertyChanged_Val(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewTextBox) ((FBDViewTextBox)d).OnValChanged(e);
        }
        protected virtual void OnValChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is FBDValueModel)
            {
                FBDValueModel oldval = (FBDValueModel)e.OldValue;
                // Only "Text" changes of the value re-read the box; see OnValPropertyChanged.
                oldval.PropertyChanged -= OnValPropertyChanged;
            }
            if (e.NewValue is FBDValueModel)
            {
                FBDValueModel newval = (FBDValueModel)e.NewValue;
                newval.PropertyChanged += OnValPropertyChanged;
            }
            UpdateLocation();
            UpdateRead();
        }
        /// <summary>
        /// Table item whose Label, ShowValue, Address or Comment is shown, chosen by Column.ID.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(IFBDLabelTableItem), typeof(FBDViewTextBox), new PropertyMetadata(null, OnPropertyChanged_Label));
        public IFBDLabelTableItem Label
        {
            get { return (IFBDLabelTableItem)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        private static void OnPropertyChanged_Label(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewTextBox) ((FBDViewTextBox)d).OnLabelChanged(e);
        }
        protected virtual void OnLabelChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is FBDValueModel)
            {
                FBDValueModel oldval = (FBDValueModel)e.OldValue;
                oldval.PropertyChanged -= OnLabelPropertyChanged;
            }
            if (e.NewValue is FBDValueModel)
            {
                FBDValueModel newval = (FBDValueModel)e.NewValue;
                newval.PropertyChanged += OnLabelPropertyChanged;
            }

            // Re-reading shows the new item's field in the cell.
            UpdateRead();
        }

        /// <summary>
        /// Defaults to SelectAll; OnLoaded uses it for unit and table rows when no carried-over
        /// editor state is applied.
        /// </summary>
        public static readonly DependencyProperty LoadSelectModeProperty = DependencyProperty.Register("LoadSelectMode", typeof(Enum_FBDViewTextBox_LoadSelectMode), typeof(FBDViewTextBox), new PropertyMetadata(Enum_FBDViewTextBox_LoadSelectMode.SelectAll, OnPropertyChanged_LoadSelectMode));
        public Enum_FBDViewTextBox_LoadSelectMode LoadSelectMode
        {
            get { return (Enum_FBDViewTextBox_LoadSelectMode)GetValue(LoadSelectModeProperty); }
            set { SetValue(LoadSelectModeProperty, value); }
        }
        private static void OnPropertyChanged_LoadSelectMode(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewTextBox) ((FBDViewTextBox)d).OnLoadSelectModeChanged(e);
        }
        protected virtual void OnLoadSelectModeChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is FBDValueModel)
            {
                FBDValueModel oldval = (FBDValueModel)e.OldValue;
                oldval.PropertyChanged -= OnValPropertyChanged;
            }
            if (e.NewValue is FBDValueModel)
            {
                FBDValueModel newval = (FBDValueModel)e.NewValue;
                newval.PropertyChanged += OnValPropertyChanged;
            }
            // Only the text is refreshed here; the mode itself takes effect the next time OnLoaded
            // runs.
            UpdateRead();
        }
        /// <summary>
        /// Snapshot taken by UpdateOldText; edits in this class never change it, so callers can
        /// compare it with Text after an edit.
        /// </summary>
        private string oldtext;
        public string OldText { get { return oldtext; } }

        public bool IsMonitor()
        {
            // The lifted comparison gives false when Val or its Parent is null, since null never
            // equals MONITOR.
            return Val?.Parent?.LadderMode == Enum_FBDLadderMode.MONITOR;
        }
        public bool IsComment()
        {
            // Three cases, all requiring the parent unit to be in comment mode. Switch shape with
            // a non-En format at Y 0: every block row except the last (BID not Count - 1). Switch,
            // non-En, Y above 0: every row except BID 1. Otherwise: every row except BID 0. With
            // Val null the Shape checks fail and the last case is false.
            return (Val?.Parent?.Type?.Shape == Enum_FBDUnitShape.Switch && Val?.Format?.IsEn() == false && Val.Y == 0) ?
                Val.Parent.IsCommentMode && Row.BID != (Row.Block.Count - 1) :
                (Val?.Parent?.Type?.Shape == Enum_FBDUnitShape.Switch && Val?.Format?.IsEn() == false && Val.Y > 0) ?
                Val.Parent.IsCommentMode && Row.BID != 1 :
                Val?.Parent != null && (Val.Parent.IsCommentMode && Row.BID != 0);
        }
        public double GetMonitorTop()
        {
            // Monitor text sits at the unit's top for a Switch at Y 0 with a non-En format,
            // otherwise one primary unit height below.
            return (Val?.Parent?.Type?.Shape == Enum_FBDUnitShape.Switch && Val?.Format?.IsEn() == false && Val.Y == 0) ? 0 :
                FBDUnitViewModel.UnitPrimHeight;
        }
        public double GetCommentTop()
        {
            // Negative offsets lift the box by whole comment heights. General case: BID 3 gives -2
            // × CommentHeight, BID 1 gives 0. Switch at Y 0: BID 2 gives -2 × CommentHeight.
            // Switch at Y above 0: BID 0 gives -2 × CommentHeight, BID 3 gives -1 × CommentHeight.
            // With no parent the top is 0.
            return (Val?.Parent?.Type?.Shape == Enum_FBDUnitShape.Switch && Val?.Format?.IsEn() == false && Val.Y == 0) ? -FBDUnitViewModel.CommentHeight * Row.BID :
                (Val?.Parent?.Type?.Shape == Enum_FBDUnitShape.Switch && Val?.Format?.IsEn() == false && Val.Y > 0) ? -FBDUnitViewModel.CommentHeight * (Row.BID == 0 ? 2 : Row.BID - 2) :
                Val?.Parent != null ? -FBDUnitViewModel.CommentHeight * (Row.BID - 1) : 0;
        }
        /// <summary>
        /// Sets Canvas.Left and Canvas.Top plus size and line behaviour by row type; the attached
        /// properties only position the box when its parent panel is a Canvas. Does nothing without
        /// a Row.
        /// </summary>
        public void UpdateLocation()
        {
            if (Row == null) return;
            FBDNetworkModel network = Row.Network;
            // Network info is looked up by network ID only when there is a network; table rows
            // need it and skip layout without it.
            FBDNetworkViewInfo info = network != null ? Row.Parent.NetInfos[network.ID] : null;
            double x;
            switch (Row.Type)
            {
                case Enum_FBDViewRowType.DiagramComment:
                    Canvas.SetLeft(this, FBDUnitViewModel.LeftWidth + 2);
                    // BID 0 sits at the top margin; BID 1 is lifted by the title height; BID 3 by
                    // the title height plus two comment heights.
                    Canvas.SetTop(this, FBDViewRow.DiagramTopMargin + (Row.BID == 0 ? 0 : -FBDViewRow.DiagramTitleHeight - FBDViewRow.DiagramCommentHeight * (Row.BID - 1)));
                    FontSize = FBDDiagramCommentViewText.FontSize;
                    // NaN lets the box size to its content; MaxWidth below caps the width at which
                    // text wraps.
                    Width = Height = Double.NaN;
                    Background = null;
                    BorderThickness = new Thickness(0);
                    AcceptsReturn = true;
                    TextWrapping = TextWrapping.Wrap;
                    MaxLines = 256;
                    // Math.Max keeps MaxWidth non-negative while the view is narrower than the
                    // left gutter plus scrollbar, for example before its first layout when
                    // ActualWidth is 0.
                    MaxWidth = Math.Max(0, Row.Parent.ActualWidth - FBDUnitViewModel.LeftWidth - FBDDiagramViewModel.ScrollBarWidth);
                    break;
                case Enum_FBDViewRowType.NetworkComment:
                    Canvas.SetLeft(this, FBDUnitViewModel.LeftWidth + 2);
                    Canvas.SetTop(this, FBDViewRow.NetworkTopMargin + (Row.BID == 0 ? 0 : -FBDViewRow.NetworkTitleHeight - FBDViewRow.NetworkCommentHeight * (Row.BID - 1)));
                    FontSize = FBDNetworkCommentViewText.FontSize;
                    Width = Height = Double.NaN;
                    Background = null;
                    BorderThickness = new Thickness(0);
                    AcceptsReturn = true;
                    TextWrapping = TextWrapping.Wrap;
                    MaxLines = 256;
                    MaxWidth = Math.Max(0, Row.Parent.ActualWidth - FBDUnitViewModel.LeftWidth - FBDDiagramViewModel.ScrollBarWidth);
                    break;
                case Enum_FBDViewRowType.Unit:
                    if (Column != null)
                    {
                        // Monitor mode is checked before comment mode, matching the order used in
                        // UpdateRead and UpdateWrite.
                        if (IsMonitor())
                        {
                            Canvas.SetLeft(this, FBDUnitViewModel.GetActualX(Row.Network, Column.ID));
                            Canvas.SetTop(this, GetMonitorTop());
                            // A box without a value falls back to a fixed width of 120.
                            Width = Val != null ? FBDUnitViewModel.UnitWidth : 120;
                            Height = FBDUnitViewModel.UnitAuxiHeight;
                            AcceptsReturn = false;
                            TextWrapping = TextWrapping.NoWrap;
                            MaxLines = 1;
                        }
                        else if (IsComment())
                        {
                            Canvas.SetLeft(this, FBDUnitViewModel.GetActualX(Row.Network, Column.ID));
                            Canvas.SetTop(this, GetCommentTop());
                            Width = Val != null ? FBDUnitViewModel.UnitWidth : 120;
                            // Comment editors are three comment lines tall and accept multi-line
                            // input.
                            Height = FBDUnitViewModel.CommentHeight * 3;
                            AcceptsReturn = true;
                            TextWrapping = TextWrapping.Wrap;
                            MaxLines = 255;
                        }
                        else
                        {
                            Canvas.SetLeft(this, FBDUnitViewModel.GetActualX(Row.Network, Column.ID));
                            Canvas.SetTop(this, 0);
                            Width = Val != null ? FBDUnitViewModel.UnitWidth : 120;
                            // Switch units get a full unit height; other units a single line of
                            // 24.
                            Height = Val?.Parent?.Type?.Shape == Enum_FBDUnitShape.Switch ? FBDUnitViewModel.UnitHeight : 24;
                            AcceptsReturn = false;
                            TextWrapping = TextWrapping.NoWrap;
                            MaxLines = 1;
                        }
                    }
                    break;
                case Enum_FBDViewRowType.Table:
                    if (Column != null && info != null)
                    {
                        // X is the left gutter plus margin plus the widths of all earlier columns.
                        // Example: widths [80, 60, 100] and Column.ID 2 give x = LeftWidth +
                        // TableMarginLeft + 140 and Width 100.
                        x = FBDUnitViewModel.LeftWidth + FBDViewRow.TableMarginLeft;
                        for (int i = 0; i < Column.ID; ++i) if (i < info.TableWidths.Length) x += info.TableWidths[i];
                        // Columns beyond the widths array keep whatever Width they had.
                        if (Column.ID < info.TableWidths.Length)
                            Width = info.TableWidths[Column.ID];
                        Height = Row.GetActualHeight();
                        Canvas.SetTop(this, 0);
                        Canvas.SetLeft(this, x);
                        AcceptsReturn = false;
                        TextWrapping = TextWrapping.NoWrap;
                        MaxLines = 1;
                    }
                    break;
            }
        }
        /// <summary>
        /// Copies the model text for the current row type into Text. The flag stays set while Text
        /// is assigned, so the resulting OnTextChanged cannot write the text straight back into the
        /// model.
        /// </summary>
        public void UpdateRead()
        {
            if (Row == null) return;
            if (isreadupdate || iswriteupdate) return;
            isreadupdate = true;
            FBDDiagramViewModel diagramview = Row.Parent;
            FBDDiagramModel diagram = Row.Diagram;
            FBDNetworkModel network = Row.Network;
            switch (Row.Type)
            {
                case Enum_FBDViewRowType.DiagramComment:
                    if (diagram != null)
                    {
                        // FirstOrDefault yields the char 0 when every character is a space, tab,
                        // CR or LF, so whitespace-only comments count as empty. The placeholder is
                        // shown only while unfocused, so on focus the real comment is loaded for
                        // editing.
                        if ((diagram.Comment == null || diagram.Comment.Length == 0 || diagram.Comment.FirstOrDefault(c => c != '\n' && c != '\t' && c != ' ' && c != '\r') == 0)
                        && IsFocused == false)
                        {
                            // The placeholder never reaches the model, because the OnTextChanged
                            // it raises meets the set read flag.
                            Text = Properties.Resources.FBD_InputComment;
                            Foreground = FBDNetworkCommentViewText.Foreground_Empty;
                        }
                        else
                        {
                            Text = diagram.Comment;
                            Foreground = FBDDiagramCommentViewText.Foreground;
                        }
                    }
                    break;
                case Enum_FBDViewRowType.NetworkComment:
                    if (network != null)
                    {
                        // Selected networks span Owner.ID - N0 to Owner.ID + N1 inclusive.
                        // Example: owner 5, N0 1, N1 2 selects networks 4 to 7; with no owner the
                        // range is 0 to 0.
                        int sn0 = diagram.Select?.Owner != null ? diagram.Select.Owner.ID - diagram.Select.N0 : 0;
                        int sn1 = diagram.Select?.Owner != null ? diagram.Select.Owner.ID + diagram.Select.N1 : 0;
                        var empty = (network.Comment == null || network.Comment.Length == 0 || network.Comment.FirstOrDefault(c => c != '\n' && c != '\t' && c != ' ' && c != '\r') == 0)
                        && IsFocused == false;
                        var select = diagram.Select?.Status == Enum_FBDSelectStatus.NETWORK && (network.ID >= sn0 && network.ID <= sn1);
                        Text = empty ? Properties.Resources.FBD_InputComment : network.Comment;
                        // The selection colour takes precedence over the empty-placeholder colour.
                        Foreground = select ? FBDNetworkCommentViewText.Foreground_Select :
                            empty ? FBDNetworkCommentViewText.Foreground_Empty : FBDNetworkCommentViewText.Foreground;
                    }
                    break;
                case Enum_FBDViewRowType.Unit:
                    if (Val != null)
                    {
                        // Same precedence as layout: monitor shows ShowValue, comment mode shows
                        // Comment, otherwise Text.
                        Text = IsMonitor() ? Val.ShowValue : IsComment() ? Val.Comment : Val.Text;
                    }
                    break;
                case Enum_FBDViewRowType.Table:
                    if (Label != null && Column != null)
                    {
                        // Columns 0 to 3 map to Label, ShowValue, Address and Comment; any other
                        // ID leaves Text as it is.
                        if (Column.ID == 0) Text = Label.Label;
                        if (Column.ID == 1) Text = Label.ShowValue;
                        if (Column.ID == 2) Text = Label.Address;
                        if (Column.ID == 3) Text = Label.Comment;
                    }
                    break;
            }
            isreadupdate = false;
        }
        /// <summary>
        /// Copies Text back into the model for the current row type, under the write flag so that
        /// the PropertyChanged it raises cannot re-read the model into the box mid-write.
        /// </summary>
        public void UpdateWrite()
        {
            if (Row == null) return;
            if (isreadupdate || iswriteupdate) return;
            iswriteupdate = true;
            FBDDiagramModel diagram = Row.Diagram;
            FBDNetworkModel network = Row.Network;
            switch (Row.Type)
            {
                case Enum_FBDViewRowType.DiagramComment:
                    if (diagram != null) { diagram.Comment = Text; }
                    break;
                case Enum_FBDViewRowType.NetworkComment:
                    if (network != null) { network.Comment = Text; }
                    break;
                case Enum_FBDViewRowType.Unit:
                    if (IsMonitor())
                    {
                        // In monitor mode the text is written to the value's store; an error is
                        // shown through ShowError instead of being thrown, and the box keeps the
                        // text as typed.
                        try { Val?.VM?.Store?.Write(Text, false, ValueModel.Types.NULL); }
                        catch (Exception ee) { App.IFParent.ShowError(ee.Message); }
                    }
                    else if (Val != null)
                    {
                        if (IsComment()) Val.Comment = Text;
                        else Val.Text = Text;
                    }
                    break;
                case Enum_FBDViewRowType.Table:
                    if (Label != null && Column != null)
                    {
                        if (Column.ID == 0) Label.Label = Text;
                        if (Column.ID == 1) {
                            // If ShowValue rejects the text, the cell is reset to the current
                            // ShowValue; that assignment does not write again, as the write flag
                            // is set and table rows skip OnTextChanged.
                            try { Label.ShowValue = Text; }
                            catch (Exception e) { Text = Label.ShowValue; App.IFParent.ShowError(e.Message); }
                        }
                        // Address edits go through _SetAddress, which can ask the user about an
                        // address already in use.
                        if (Column.ID == 2) _SetAddress(network);
                        if (Column.ID == 3) Label.Comment = Text;
                    }
                    break;
            }
            iswriteupdate = false;
        }
        /// <summary>
        /// An address another label is bound to goes to this label only when the user agrees in
        /// the LabelReplaceDialog; the other label then keeps its name without an address.
        /// </summary>
        private void _SetAddress(FBDNetworkModel network)
        {
            // With no network, project and info are null, no other label is found, and the text is
            // assigned directly.
            IProjectModel project = network?.Project;
            // If Label is not a network label item, mine is null and the search below excludes no
            // label.
            FBDGlobalLabelTableItem mine = (Label as FBDNetworkLabelTableItem)?.Core;
            // A null or EmptyInfo result means the text names no existing value, so there is
            // nothing to conflict with.
            IValueInfo info = project?.ValueManager[Text];
            FBDGlobalLabelTableItem other = info == null || info == project.ValueManager.EmptyInfo ? null :
                project.LabelTable.Values.OfType<FBDGlobalLabelTableItem>().FirstOrDefault(l => l != mine && l.Core == info);
            if (other != null)
            {
                bool yes = false;
                Dialogs.LabelReplaceDialog dialog = new Dialogs.LabelReplaceDialog() { Label0 = Label, Label1 = other, Conruption = Dialogs.LabelReplaceConruption.Address };
                dialog.Yes += (s, e) => { yes = true; dialog.Close(); };
                dialog.No += (s, e) => dialog.Close();
                // ShowDialog blocks until either handler closes the dialog; only the Yes handler
                // sets the flag.
                dialog.ShowDialog();
                dialog.Dispose();
                if (!yes)
                {
                    // Declining puts the cell back to the label's current address and changes
                    // neither label.
                    Text = Label.Address;
                    return;
                }
                // The other label's address is cleared before this one is set, so only one label
                // holds it.
                other.Address = string.Empty;
            }
            Label.Address = Text;
        }
        /// <summary>
        /// Records the model text before an edit. Unit rows always take Val.Text, even in comment
        /// or monitor mode, and table rows leave the previous snapshot.
        /// </summary>
        public void UpdateOldText()
        {
            if (Row == null) return;
            FBDDiagramViewModel diagramview = Row.Parent;
            FBDDiagramModel diagram = Row.Diagram;
            FBDNetworkModel network = Row.Network;
            switch (Row.Type)
            {
                case Enum_FBDViewRowType.DiagramComment:
                    if (diagram != null) oldtext = diagram.Comment;
                    break;
                case Enum_FBDViewRowType.NetworkComment:
                    if (network != null) oldtext = network.Comment;
                    break;
                case Enum_FBDViewRowType.Unit:
                    if (Val != null) oldtext = Val.Text;
                    break;
            }
        }
        /// <summary>
        /// Runs each time the box enters a visual tree. If the diagram view holds a
        /// FBDViewTextBoxCore for the same row, the box takes over its text, caret and selection,
        /// then disposes that core and clears it from the view.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Row == null) return;
            FBDDiagramViewModel diagramview = Row.Parent;
            if (Row.Type == Enum_FBDViewRowType.DiagramComment || Row.Type == Enum_FBDViewRowType.NetworkComment)
            {
                FBDViewTextBoxCore textboxcore = diagramview?.TextBoxCore;
                // Comment rows take focus only when the core is focused and matches row type,
                // diagram and network.
                if (textboxcore?.Row?.Type == Row?.Type && textboxcore?.Row?.Diagram == Row.Diagram && textboxcore?.Row?.Network == Row.Network && textboxcore?.IsFocused == true)
                {
                    Focus(); Keyboard.Focus(this);
                    // Text is copied before the caret and selection, as assigning Text resets
                    // them. For comment rows this assignment also runs UpdateWrite, so the
                    // carried-over text reaches the model.
                    Text = textboxcore.Text;
                    CaretIndex = textboxcore.CaretIndex;
                    SelectionStart = textboxcore.SelectionStart;
                    SelectionLength = textboxcore.SelectionLength;
                    textboxcore.Dispose(); diagramview.TextBoxCore = null;
                }
            }
            else if (Row.Type == Enum_FBDViewRowType.Unit)
            {
                FBDViewTextBoxCore textboxcore = diagramview?.TextBoxCore;
                // Unit rows always take focus, and matching also requires the same inner row and
                // column ID.
                Focus(); Keyboard.Focus(this);
                if (textboxcore?.Row?.Type == Row?.Type && textboxcore?.Row?.Diagram == Row.Diagram && textboxcore?.Row?.Network == Row.Network && textboxcore?.Row?.Row == Row.Row && textboxcore?.Column?.ID == Column?.ID)
                {
                    Text = textboxcore.Text;
                    CaretIndex = textboxcore.CaretIndex;
                    SelectionStart = textboxcore.SelectionStart;
                    SelectionLength = textboxcore.SelectionLength;
                    textboxcore.Dispose(); diagramview.TextBoxCore = null;
                }
                else
                {
                    // With no matching core, LoadSelectMode decides whether the text is all
                    // selected or the caret goes to the start or the end.
                    switch (LoadSelectMode)
                    {
                        case Enum_FBDViewTextBox_LoadSelectMode.SelectAll:
                            SelectAll(); break;
                        case Enum_FBDViewTextBox_LoadSelectMode.CaretFirst:
                            CaretIndex = 0; break;
                        case Enum_FBDViewTextBox_LoadSelectMode.CaretLast:
                            CaretIndex = Text.Length; break;
                    }
                }
            }
            else if (Row.Type == Enum_FBDViewRowType.Table)
            {
                // Table cells always take focus and apply LoadSelectMode, as there is no
                // carried-over state for them.
                Focus(); Keyboard.Focus(this);
                switch (LoadSelectMode)
                {
                    case Enum_FBDViewTextBox_LoadSelectMode.SelectAll:
                        SelectAll(); break;
                    case Enum_FBDViewTextBox_LoadSelectMode.CaretFirst:
                        CaretIndex = 0; break;
                    case Enum_FBDViewTextBox_LoadSelectMode.CaretLast:
                        CaretIndex = Text.Length; break;
                }
            }
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }
        private void OnCoreDiagramPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Row == null) return;
            // Only the Comment property matters, and only on diagram-comment rows.
            if (Row.Type == Enum_FBDViewRowType.DiagramComment && e.PropertyName.Equals("Comment")) { UpdateRead(); }
        }
        private void OnCoreNetworkPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Row == null) return;
            // Same filter as above, for network-comment rows.
            if (Row.Type == Enum_FBDViewRowType.NetworkComment && e.PropertyName.Equals("Comment")) { UpdateRead(); }
        }
        private void OnValPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Text changes re-read the box, so model changes to Comment or ShowValue are not
            // picked up here.
            if (e.PropertyName.Equals("Text")) { UpdateRead(); }
        }
        private void OnLabelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change of the label re-reads the cell.
            UpdateRead();
        }
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Re-reading after focus swaps the placeholder for the real comment, since IsFocused
            // is now true.
            if (Row?.Type == Enum_FBDViewRowType.DiagramComment
                || Row?.Type == Enum_FBDViewRowType.NetworkComment)
            {
                UpdateRead();
            }
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Re-reading after losing focus brings the placeholder back when the comment is empty.
            if (Row?.Type == Enum_FBDViewRowType.DiagramComment
                || Row?.Type == Enum_FBDViewRowType.NetworkComment)
            {
                UpdateRead();
            }
            if (Row?.Type == Enum_FBDViewRowType.Table)
            {
                // Table cells commit on focus loss, so a cell is written once per edit rather than
                // on every keystroke.
                UpdateWrite();
            }
        }
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Unit and table rows do not write per keystroke; with no Row both checks fail and
            // UpdateWrite returns at once.
            if (Row?.Type == Enum_FBDViewRowType.Unit) return;
            if (Row?.Type == Enum_FBDViewRowType.Table) return;
            // Comment rows write every change to the model immediately.
            UpdateWrite();
        }
        private void OnViewSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A view resize can change comment MaxWidth and table widths, so the box is placed
            // again and its text re-read.
            UpdateLocation(); UpdateRead();
        }
    }
}
