/*
 * Each instruction row of a network listing is modelled, hosted and painted by three cooperating
 * types. The info object records the row kind and an index into its network's instruction list.
 * The panel takes that info as its DataContext, links itself back through info.View and listens
 * for prototype changes. The drawing visual paints the expand box, rails, title badge, instruction
 * columns or status message at fixed offsets taken from its static fields. Every visible change,
 * whether selection, DataContext swap, resize or prototype update, goes to the drawer's Update,
 * which rebuilds the whole drawing.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.ComponentModel;
using SolmeLin.Core.Models;
using SolmeLin.Core.Generate;
using SolmeLin.Utility;
using SolmeLin.Core.Simulate;
namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Row model shared between the network model and the row panel; the panel sets View while it
    /// displays this row, so selection changes can trigger a redraw.
    /// </summary>
    public class InstructionRowQuickInfo : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Picks which branch of the drawer's Update paints the row; Null matches no branch, so
        /// such a row shows only the two vertical rails.
        /// </summary>
        public enum Types
        {
            Null,
            Title,
            Instruction,
            Error,
            Masked,
            Update,
        } 
        private InstructionNetworkModel parent;
        public InstructionNetworkModel Parent { get { return parent; } }
        public InstructionDiagramViewModel ViewParent { get { return Parent?.Parent?.Parent?.Inst?.View; } }

        private Types type;
        public Types Type { get { return type; } }
        /// <summary>
        /// Only instruction rows take part in selection; title, error, masked and update rows never
        /// report selectable.
        /// </summary>
        public bool IsSelectable { get { return type == Types.Instruction; } }
        /// <summary>
        /// Tail rows get the closing ticks at the bottom of both rails. These are error and update
        /// rows, the last instruction (with 3 instructions only id 2) and a title row while its
        /// network is expanded. The instruction case reads parent.Insts, so it needs parent to be
        /// set.
        /// </summary>
        public bool IsTail { get { return type == Types.Error || type == Types.Update || (type == Types.Instruction && id == parent.Insts.Count - 1) || (type == Types.Title && parent.IsExpand); } }

        private int id;
        public int ID { get { return id; } }
        /// <summary>
        /// Yields an instruction only for instruction rows whose id lies in [0, Insts.Count); any
        /// other kind, a missing parent or an out-of-range id gives null.
        /// </summary>
        public PLCOriginInst Inst { get { return (parent == null || parent.Insts == null || type != Types.Instruction || id < 0 || id >= parent.Insts.Count) ? null : parent.Insts[id]; } }

        private bool isselected;
        public bool IsSelected
        {
            get { return isselected; }
            // Raises PropertyChanged and redraws on every assignment, even when the value is
            // unchanged; the redraw reaches the screen only while a view is attached.
            set
            {
                isselected = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
                View?.Drawer?.Update();
            }
        }

        /// <summary>
        /// Written by the row panel on mouse move and leave; true only for a title row with the
        /// pointer over the expand box.
        /// </summary>
        private bool ismouseinexpand;
        public bool IsMouseInExpand { get { return ismouseinexpand; } set { ismouseinexpand = value; } }

        private InstructionRowQuickView view;
        public InstructionRowQuickView View {get {return view;} set {view = value;}}

        /// <summary>
        /// The fields are assigned before Inst is read because Inst depends on parent, type and id.
        /// Only an instruction row with an in-range id links itself as the instruction's QuickItem.
        /// </summary>
        public InstructionRowQuickInfo(InstructionNetworkModel _parent, Types _type, int _id = 0)
        {
            parent = _parent;
            type = _type;
            id = _id;
            isselected = false;
            if (Inst != null) Inst.QuickItem = this;
        }

        /// <summary>
        /// The back-reference is cleared before parent is nulled, because Inst reads parent; in the
        /// other order Inst would already be null and QuickItem would keep pointing at this
        /// disposed row.
        /// </summary>
        public void Dispose()
        {
            if (Inst != null) Inst.QuickItem = null;
            parent = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Panel that hosts exactly one drawing visual and hands all painting to it, with a fixed row
    /// height of 18 and a base width of 1240.
    /// </summary>
    public class InstructionRowQuickView : Panel
    {
        private InstructionRowQuickDrawer drawer;
        public InstructionRowQuickDrawer Drawer { get { return drawer; } }
        public InstructionRowQuickInfo Info { get { return (DataContext is InstructionRowQuickInfo) ? (InstructionRowQuickInfo)DataContext : null; } }

        public InstructionRowQuickView()
        {
            // Registering the drawer as both logical and visual child, together with the two
            // overrides below, is what makes WPF render and hit-test the DrawingVisual.
            drawer = new InstructionRowQuickDrawer(this);
            this.AddLogicalChild(drawer);
            this.AddVisualChild(drawer);
            Height = 18;
            Width = 1240;
            // A transparent brush, unlike a null background, makes the whole panel area
            // hit-testable, so mouse move and leave fire over empty parts of the row too.
            this.Background = Brushes.Transparent;
        }

        protected override int VisualChildrenCount { get { return drawer == null ? 0 : 1; } }
        /// <summary>
        /// The index is ignored because VisualChildrenCount reports at most one child.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return drawer;
        }

        /// <summary>
        /// On a DataContext swap the panel unsubscribes from the old instruction's prototype and
        /// clears the old info's View before attaching to the new one. Without that, changes to the
        /// old prototype or selection of the old info would redraw this panel with the wrong row.
        /// The subscription follows the prototype present at binding time.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if(e.Property.Name.Equals("DataContext"))
            {
                InstructionRowQuickInfo info;
                if(e.OldValue is InstructionRowQuickInfo)
                {
                    info = (InstructionRowQuickInfo)e.OldValue;
                    if (info.Inst?.Inst?.ProtoType != null) info.Inst.Inst.ProtoType.Changed -= OnInstPrototypeChanged;
                    info.View = null;
                }
                if (e.NewValue is InstructionRowQuickInfo)
                {
                    info = (InstructionRowQuickInfo)e.NewValue;
                    if (info.Inst?.Inst?.ProtoType != null) info.Inst.Inst.ProtoType.Changed += OnInstPrototypeChanged;
                    info.View = this;
                }
                if (drawer != null) drawer.Update();
            }
        }

        /// <summary>
        /// Only UPDATE and UPDATE_COMMENT actions redraw; every other prototype change is ignored
        /// here.
        /// </summary>
        private void OnInstPrototypeChanged(LadderUnitModel sender, LadderUnitChangedEventArgs e)
        {
            if (e.Action == LadderUnitAction.UPDATE || e.Action == LadderUnitAction.UPDATE_COMMENT)
            {
                if (drawer != null) drawer.Update();
            }
        }

        /// <summary>
        /// The drawing uses ActualHeight for rails, tail ticks and backgrounds, so it must be
        /// rebuilt whenever the rendered size changes.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (drawer != null) drawer.Update();
        }

        /// <summary>
        /// The hover test checks only x. With ExpandLeft 2 and ExpandWidth 14, any x from 2 to 16
        /// counts at any height, but only on a title row.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var pt = e.GetPosition(this);
            if(Info != null)
            {
                bool state = true;
                state &= Info.Type == InstructionRowQuickInfo.Types.Title;
                state &= pt.X >= InstructionRowQuickDrawer.ExpandLeft && pt.X <= InstructionRowQuickDrawer.ExpandLeft + InstructionRowQuickDrawer.ExpandWidth;
                Info.IsMouseInExpand = state;
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if(Info != null) Info.IsMouseInExpand = false;
        }
    }

    /// <summary>
    /// DrawingVisual that paints one row from the parent panel's info and that info's network.
    /// </summary>
    public class InstructionRowQuickDrawer : DrawingVisual
    {
        private InstructionRowQuickView parent;
        public InstructionRowQuickView ViewParent { get { return parent; } }
        public InstructionRowQuickInfo Info { get { return parent?.Info; } }

        public InstructionRowQuickDrawer(InstructionRowQuickView _parent)
        {
            parent = _parent;
        }

        /// <summary>
        /// Does nothing when there is no info or the info has no network, so the previous drawing
        /// stays. Otherwise RenderOpen discards the old content and the row is redrawn from
        /// scratch.
        /// </summary>
        public void Update()
        {
            if (Info == null || Info.Parent == null) return;
            using(var dc = RenderOpen())
            {
                // x is the running horizontal cursor that each section advances past the area it
                // drew.
                double x = 0.0;
                Typeface typeface = null;
                FormattedText text = null;
                Brush foreground = null;
                // The width is reset to the base value on every redraw; only a commented
                // instruction row widens it again further down.
                parent.Width = 1240;
                if (Info.Type == InstructionRowQuickInfo.Types.Title)
                {
                    // The expand box is 14x14 at (2,2), filled grey when collapsed and empty when
                    // expanded. The minus stroke at y = 9 runs from x = 4 to 14, and a collapsed
                    // network adds the vertical stroke to make a plus. A grey line then joins the
                    // box's right edge at x = 16 to x = 20.
                    dc.DrawRectangle(Info.Parent.IsExpand ? null : CollapsedBrush, LinePen, new Rect(ExpandLeft, ExpandTop, ExpandWidth, ExpandWidth));
                    dc.DrawLine(BlackPen, new Point(ExpandLeft + ExpandInnerMargin, ExpandTop + ExpandWidth / 2), new Point(ExpandLeft + ExpandWidth - ExpandInnerMargin, ExpandTop + ExpandWidth / 2));
                    if (!Info.Parent.IsExpand)
                    {
                        dc.DrawLine(BlackPen, new Point(ExpandLeft + ExpandWidth / 2, ExpandTop + ExpandInnerMargin), new Point(ExpandLeft + ExpandWidth / 2, ExpandTop + ExpandWidth - ExpandInnerMargin));
                    }
                    dc.DrawLine(LinePen, new Point(ExpandLeft + ExpandWidth, ExpandTop + ExpandWidth / 2), new Point(ExpandWidthAll, ExpandTop + ExpandWidth / 2));
                }
                // The left rail sits at x = 20 and the right rail at the fixed x = 1208, both
                // spanning the full row height.
                x += ExpandWidthAll;
                dc.DrawLine(LinePen, new Point(x, 0.0), new Point(x, parent.ActualHeight));
                dc.DrawLine(LinePen, new Point(RightLineLeft, 0.0), new Point(RightLineLeft, parent.ActualHeight));
                // With both bottom offsets at 0, the ticks lie on the bottom edge: 8 px from the
                // left rail rightwards (20 to 28) and from the right rail leftwards (1208 to
                // 1200).
                if (Info.IsTail)
                {
                    dc.DrawLine(LinePen, new Point(x, parent.ActualHeight - LeftLineBottom), new Point(x + LeftLineWidth, parent.ActualHeight - LeftLineBottom));
                    dc.DrawLine(LinePen, new Point(RightLineLeft, parent.ActualHeight - RightLineBottom), new Point(RightLineLeft - RightLineWidth, parent.ActualHeight - RightLineBottom));
                }
                // Row content starts at x = 32, past the expand column and the left rail area.
                x += LeftLineWidthAll;
                if(Info.Type == InstructionRowQuickInfo.Types.Title)
                {
                    // Title badge: a rounded green 400x18 rectangle at x = 34 holding "Network"
                    // and the network ID in bold.
                    dc.DrawRoundedRectangle(TitleFill, LinePen, new Rect(x + TitleLeft, TitleTop, TitleWidth, TitleHeight), TitleRadius, TitleRadius);
                    text = new FormattedText(string.Format("Network {0:d}", Info.Parent.ID), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, TitleFontTypeface, TitleFontSize, TitleForeground);
                    dc.DrawText(text, new Point(x + TitleLeft + TitleFontLeft, TitleTop + TitleFontTop));
                }
                if (Info.Type == InstructionRowQuickInfo.Types.Instruction)
                {
                    // The highlight covers 600 px from x = 32. It is blue only when the diagram
                    // view reports user focus; otherwise, including when no view is reachable, it
                    // is grey.
                    if (Info.IsSelected)
                    {
                        if (Info?.ViewParent?.IsUserFocused == true)
                        {
                            dc.DrawRectangle(Selected_Background, null, new Rect(x, 0, InstWidth, parent.ActualHeight));
                        }
                        else
                        {
                            dc.DrawRectangle(Selected_Unfocused_Background, null, new Rect(x, 0, InstWidth, parent.ActualHeight));
                        }
                    } 
                    if (Info.Inst != null)
                    {
                        typeface = Info.IsSelected ? InstFontTypeface_Selected : InstFontTypeface_Unselected;
                        // Text is white when selected, grey when the instruction has neither a
                        // prototype nor an FBD value, and black otherwise.
                        foreground = Info.IsSelected ? InstForeground_Selected : (Info.Inst?.Inst?.ProtoType == null && Info.Inst?.Inst?.FBDValue == null) ? InstForeground_NoPrototype : InstForeground_Unselected;
                        // The row index is drawn at x + 2 (34); the cursor then moves 42 px to 74,
                        // where element 0 of the instruction goes into an 80 px column.
                        text = new FormattedText(Info.ID.ToString(), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, InstFontSize, foreground);
                        dc.DrawText(text, new Point(x + IDLeft, InstTop));
                        x += InstLeft;
                        text = new FormattedText(Info.Inst[0], System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, InstFontSize, foreground);
                        dc.DrawText(text, new Point(x, InstTop));
                        x += InstWidths[0];
                        var unit = Info.Inst?.Inst?.ProtoType;
                        // There are six operand columns of 80 px each. Column 1 prefers the FBD
                        // value's text, and otherwise column i shows prototype child i-1 if it
                        // exists, or stays blank. Each text is clipped to its column and one line.
                        // x advances even for blanks, so columns stay aligned: column 1 starts at
                        // 154, column 6 at 554, and the loop ends at 634.
                        for (int i = 1; i <= 6; ++i)
                        {
                            if(i == 1 && Info.Inst.Inst.FBDValue != null)
                            {
                                text = new FormattedText(Info.Inst.Inst.FBDValue.VM.Text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, InstFontSize, foreground);
                            }
                            else if (unit != null && i - 1 < unit.Children.Count)
                            {
                                text = new FormattedText(unit.Children[i - 1].Text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, InstFontSize, foreground);
                            }
                            else
                            {
                                text = null;
                            }
                            if(text != null)
                            {
                                text.MaxTextWidth = InstWidths[i];
                                text.MaxLineCount = 1;
                                dc.DrawText(text, new Point(x, InstTop));
                            }
                            x += InstWidths[i];
                        }
                        // In comment mode a green line is appended after the operand columns,
                        // listing each unique child as "text:comment, " after a "// " prefix. The
                        // panel widens to fit it; for example, text 900 px wide starting at 634
                        // gives Width 1534. With no value manager the line is empty.
                        if(unit != null && unit.IsCommentMode)
                        {
                            var sbString = new StringBuilder("");
                            if(unit != null && unit.ValueManager != null)
                            {
                                sbString.Append("// ");
                                foreach (var vm in unit.UniqueChildren)
                                {
                                    sbString.Append(
                                        string.Format("{0:s}:{1:s}, ", vm.Text, vm.Comment)
                                        );
                                }
                            }
                            text = new FormattedText(sbString.ToString(), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, InstFontTypeface_Unselected, InstFontSize, InstForeground_Comment);
                            dc.DrawText(text, new Point(x, InstTop));
                            parent.Width = Math.Max(1240, x + text.Width);
                        }
                        x += InstWidths[7];
                    }
                }
                // An error row gets a reddish 600 px background and one message formatted with the
                // network ID. The first matching condition wins, in the order open, short, fusion,
                // branch over and empty instruction list, with the unknown message as the
                // fallback.
                if (Info.Type == InstructionRowQuickInfo.Types.Error)
                {
                    dc.DrawRectangle(ErrorBackground, null, new Rect(x, 0, InstWidth, parent.ActualHeight));
                    string errorMessage = null;
                    if(Info.Parent.IsOpenCircuit)
                    {
                        errorMessage = string.Format(Properties.Resources.Message_OpenError, Info.Parent.ID);
                    }
                    else if (Info.Parent.IsShortCircuit)
                    {
                        errorMessage = string.Format(Properties.Resources.Message_ShortError, Info.Parent.ID);
                    }
                    else if(Info.Parent.IsFusionCircuit)
                    {
                        errorMessage = string.Format(Properties.Resources.Message_FusionError, Info.Parent.ID);
                    }
                    else if (Info.Parent.IsBranchOver)
                    {
                        errorMessage = string.Format(Properties.Resources.Message_BranchOverError, Info.Parent.ID);
                    }
                    else if (Info.Parent.Insts.Count == 0)
                    {
                        errorMessage = string.Format(Properties.Resources.Message_EmptyError, Info.Parent.ID);
                    }
                    else
                    {
                        errorMessage = string.Format(Properties.Resources.Message_UnknownError, Info.Parent.ID);
                    }
                    if(errorMessage != null)
                    {
                        text = new FormattedText(errorMessage, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, ErrorFontTypeface, ErrorFontSize, ErrorForeground);
                        dc.DrawText(text, new Point(x, InstTop));
                    }
                }
                // Masked rows draw a grey band and the masked message using the masked typeface at
                // the error font size.
                if (Info.Type == InstructionRowQuickInfo.Types.Masked)
                {
                    dc.DrawRectangle(MaskedBackground, null, new Rect(x, 0, InstWidth, parent.ActualHeight));
                    text = new FormattedText(string.Format(Properties.Resources.Message_Masked, Info.Parent.ID), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, MaskedFontTypeface, ErrorFontSize, MaskedForeground);
                    dc.DrawText(text, new Point(x, InstTop));
                }
                // Update rows draw a light band with the click-to-update message for the network;
                // this class only paints it.
                if (Info.Type == InstructionRowQuickInfo.Types.Update)
                {
                    dc.DrawRectangle(UpdateBackground, null, new Rect(x, 0, InstWidth, parent.ActualHeight));
                    text = new FormattedText(string.Format(Properties.Resources.Message_ClickHereToUpdate, Info.Parent.ID), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, UpdateFontTypeface, ErrorFontSize, UpdateForeground);
                    dc.DrawText(text, new Point(x, InstTop));
                }
            }
        }


        #region Render

        /// <summary>
        /// Shared drawing constants for every row, in device-independent units; the pens and
        /// brushes are static and reused by all drawers.
        /// </summary>
        public static readonly Pen LinePen = new Pen(Brushes.Gray, 1.0);
        public static readonly Pen BlackPen = new Pen(Brushes.Black, 1.5);
        public static readonly Brush CollapsedBrush = new SolidColorBrush(new Color { A = 255, R = 228, G = 228, B = 228 });

        /// <summary>
        /// The expand column is 20 px wide; the box inside it starts 2 px from the left and top.
        /// </summary>
        public static readonly double ExpandWidthAll = 20.0;
        public static readonly double ExpandLeft = 2.0;
        public static readonly double ExpandTop = 2.0;
        public static readonly double ExpandWidth = 14.0;
        public static readonly double ExpandInnerMargin = 2.0;

        public static readonly double LeftLineWidthAll = 12.0;
        public static readonly double LeftLineBottom = 0.0;
        public static readonly double LeftLineWidth = 8.0;

        /// <summary>
        /// The right rail sits 32 px short of the 1240 base width and does not move when a comment
        /// widens the panel.
        /// </summary>
        public static readonly double RightLineLeft = 1208;
        public static readonly double RightLineBottom = 0.0;
        public static readonly double RightLineWidth = 8.0;

        public static readonly double TitleLeft = 2.0;
        public static readonly double TitleTop = 0;
        public static readonly double TitleWidth = 400.0;
        public static readonly double TitleHeight= 18.0;
        public static readonly Brush TitleFill = new SolidColorBrush(new Color { A = 255, R = 176, G = 207, B = 176 });
        public static readonly double TitleRadius = 2.0;

        public static readonly Typeface TitleFontTypeface = new Typeface(new FontFamily("Consolas"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
        public static readonly Brush TitleForeground = Brushes.Black;
        public static readonly double TitleFontLeft = 5.0;
        public static readonly double TitleFontTop = 1.0;
        public static readonly double TitleFontSize = 16.0;

        public static readonly Brush Unselected_Background = null;
        public static readonly Brush Selected_Unfocused_Background = new SolidColorBrush(new Color { A = 255, R = 160, G = 160, B = 160 });
        public static readonly Brush Selected_Background = new SolidColorBrush(new Color { A = 255, R = 16, G = 16, B = 160 });
        public static readonly double IDLeft = 2.0;
        public static readonly double InstLeft = 42.0;
        public static readonly double InstTop = 2.0;
        public static readonly double InstWidth = 600.0;
        /// <summary>
        /// Index 0 is the mnemonic column, indexes 1 to 6 are operand columns and index 7 is the
        /// 600 px comment area.
        /// </summary>
        public static readonly double[] InstWidths = { 80, 80, 80, 80, 80, 80, 80, 600 };
        public static readonly Typeface InstFontTypeface_Unselected = new Typeface(new FontFamily("Consolas"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static readonly Typeface InstFontTypeface_Selected = new Typeface(new FontFamily("Consolas"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
        public static readonly Brush InstForeground_Unselected = Brushes.Black;
        public static readonly Brush InstForeground_Selected = Brushes.White;
        public static readonly Brush InstForeground_NoPrototype = Brushes.Gray;
        public static readonly Brush InstForeground_Comment = Brushes.Green;
        public static readonly double InstFontSize = 14.0;

        /// <summary>
        /// WPF reads the comma-separated family names as a fallback list, using Consolas when the
        /// first family is unavailable or lacks a glyph.
        /// </summary>
        public static readonly Typeface ErrorFontTypeface = new Typeface(new FontFamily("微软雅黑,Consolas"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static readonly Brush ErrorForeground = Brushes.Black;
        public static readonly Brush ErrorBackground = new SolidColorBrush(new Color { A = 255, R = 216, G = 176, B = 176 });
        public static readonly double ErrorFontSize = 12.0;

        public static readonly Typeface MaskedFontTypeface = new Typeface(new FontFamily("微软雅黑,Consolas"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static readonly Brush MaskedForeground = Brushes.Black;
        public static readonly Brush MaskedBackground = new SolidColorBrush(new Color { A = 255, R = 192, G = 192, B = 192 });
        public static readonly double MaskedFontSize = 12.0;

        public static readonly Typeface UpdateFontTypeface = new Typeface(new FontFamily("微软雅黑,Consolas"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static readonly Brush UpdateForeground = Brushes.Black;
        public static readonly Brush UpdateBackground = new SolidColorBrush(new Color { A = 255, R = 232, G = 232, B = 232 });
        public static readonly double UpdateFontSize = 12.0;

        #endregion
    }
}
