/*
 * Provides a cam curve plot and two overlay labels for it. ECAMPenning samples Core's move,
 * velocity or acceleration across the master range of Core.Items, fits its axes to those values
 * and draws the curve, with the items as dots on the Move plot. As the mouse moves, it shows an
 * ECAMPenningPositionLabel at the curve's value under the cursor and, on a custom cam's Move plot,
 * picks the item under the cursor and puts an ECAMPenningModifyLabel handle on it. Button presses
 * and releases start and end dragging that item or setting its slope K. ECAMPenningLabel is an
 * empty UserControl.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    #region ECAMPenningLabel
    public class ECAMPenningLabel : UserControl
    {
        public ECAMPenningLabel()
        {
        }
    }
    #endregion
    #region ECAMPenningPositionLabel
    public class ECAMPenningPositionLabel : UserControl
    {
        /// <summary>
        /// The high hex digit is the side (Left 0x10, Right 0x20) and the low digit the edge (Top
        /// 0x01, Bottom 0x02), so LeftTop is 0x11. Only the four corner values draw a mark; None
        /// and single sides draw just the box.
        /// </summary>
        public enum Directions
        {
            None = 0x00,
            Left = 0x10,
            Right = 0x20,
            Top = 0x01,
            Bottom = 0X02,
            LeftTop = 0x11,
            RightTop = 0x21,
            LeftBottom = 0x12,
            RightBottom = 0x22,
        }
        private static readonly Brush BackgroundBrush = new SolidColorBrush(new Color(){A = 255,R = 32,G = 36,B = 42});
        private static readonly Brush ArrowBrush = new SolidColorBrush(new Color() { A = 255, R = 19, G = 189, B = 50 });
        private static readonly Pen BorderPen = new Pen(Brushes.WhiteSmoke,0.75);
        /// <summary>
        /// Radius of the corner mark's disc and quarter arc; ArrowPointRadius is the dot at its
        /// centre.
        /// </summary>
        private static readonly double ArrowRadius = 6;
        private static readonly double ArrowPointRadius = 2;
        private static readonly double BorderMargin = 2;

        private Border ui_border;
        private StackPanel ui_stackpanel;
        private TextBlock ui_textblock1;
        private TextBlock ui_textblock2;
        private TextBlock ui_textblock3;

        public ECAMPenningPositionLabel()
        {
            ui_border = new Border();
            ui_stackpanel = new StackPanel();
            ui_textblock1 = new TextBlock() ;
            ui_textblock2 = new TextBlock();
            // The third line starts collapsed and appears only once Text3 is set to a non-empty
            // string.
            ui_textblock3 = new TextBlock() { Visibility = Visibility.Collapsed };

            Padding = new Thickness(2);

            Content = ui_border;
            ui_border.Padding = new Thickness(2);
            ui_border.Child = ui_stackpanel ;
            ui_stackpanel.Orientation = Orientation.Vertical;
            ui_stackpanel.Children.Add(ui_textblock1);
            ui_stackpanel.Children.Add(ui_textblock2);
            ui_stackpanel.Children.Add(ui_textblock3);
            {
                ui_textblock1.Margin = new Thickness(2);
                ui_textblock1.Foreground = Brushes.WhiteSmoke;
                ui_textblock2.Margin = new Thickness(2);
                ui_textblock2.Foreground = Brushes.WhiteSmoke;
                ui_textblock3.Margin = new Thickness(2);
                ui_textblock3.Foreground = new SolidColorBrush(Color.FromArgb(0xff,0xd8,0xd4,0xfc));
            }
        }

        public string Text1
        {
            get { return ui_textblock1.Text; }
            set { ui_textblock1.Text = value; }
        }
        public string Text2
        {
            get { return ui_textblock2.Text; }
            set { ui_textblock2.Text = value; }
        }
        public string Text3
        {
            get { return ui_textblock3.Text; }
            set
            {
                ui_textblock3.Text = value;
                // An empty string collapses the line, so the label shrinks back to two lines.
                ui_textblock3.Visibility = value.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private Directions direction;
        public Directions Direction
        {
            get { return direction; }
            set 
            {
                // No redraw when the corner does not change.
                if (direction == value)
                {
                    return;
                }
                direction = value;
                InvalidateVisual();
            }
        }
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            // The corner wedge is built first from the current size: a closed figure from the
            // corner along the top or bottom edge by ArrowRadius, then a 90 degree arc back to the
            // side edge. For a non-corner direction the geometry stays empty and is never drawn.
            var geo = new StreamGeometry();
            {
                var width = this.ActualWidth;
                var height = this.ActualHeight;
                using (var c = geo.Open())
                {
                    switch (direction)
                    {
                        case Directions.LeftTop:
                            c.BeginFigure(new Point(0, 0),true,true);
                            c.LineTo(new Point(ArrowRadius,0),true,false);
                            c.ArcTo(new Point(0,ArrowRadius),new Size(ArrowRadius,10),90,false,SweepDirection.Counterclockwise,true ,false);
                            break;
                        case Directions.LeftBottom:
                            c.BeginFigure(new Point(0, height), true, true);
                            c.LineTo(new Point(ArrowRadius, height), true, false);
                            c.ArcTo(new Point(0, height - ArrowRadius), new Size(ArrowRadius, ArrowRadius), 90, false, SweepDirection.Clockwise, true, false);
                            break;
                        case Directions.RightTop:
                            c.BeginFigure(new Point(width, 0), true, true);
                            c.LineTo(new Point(width - ArrowRadius, 0), true, false);
                            c.ArcTo(new Point(width, ArrowRadius), new Size(ArrowRadius, ArrowRadius), 90, false, SweepDirection.Clockwise, true, false);
                            break;
                        case Directions.RightBottom:
                            c.BeginFigure(new Point(width, height), true, true);
                            c.LineTo(new Point(width - ArrowRadius, height), true, false);
                            c.ArcTo(new Point(width, height - ArrowRadius), new Size(ArrowRadius, ArrowRadius), 90, false, SweepDirection.Counterclockwise, true, false);
                            break;
                    }
                }
            }
            var ActualWidth = this.ActualWidth;
            var ActualHeight = this.ActualHeight;
            // Background fill, then a rounded border inset by BorderMargin on each side; e.g. a
            // 100 by 40 label gets a 96 by 36 border.
            ctx.DrawRectangle(BackgroundBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));
            ctx.DrawRoundedRectangle(null, BorderPen, new Rect(BorderMargin, BorderMargin, ActualWidth - BorderMargin * 2, ActualHeight - BorderMargin * 2),2,2);
            // The corner's disc is filled with the background first, hiding the border there; the
            // green wedge and a dot at the disc's centre are drawn over it.
            switch (direction)
            {
                case Directions.LeftTop:
                    ctx.DrawEllipse(BackgroundBrush, null, new Point(ArrowRadius, ArrowRadius), ArrowRadius, ArrowRadius);
                    ctx.DrawGeometry(ArrowBrush, null, geo);
                    ctx.DrawEllipse(ArrowBrush, null, new Point(ArrowRadius, ArrowRadius), ArrowPointRadius, ArrowPointRadius);
                    break;
                case Directions.LeftBottom:
                    ctx.DrawEllipse(BackgroundBrush, null, new Point(ArrowRadius, ActualHeight - ArrowRadius), ArrowRadius, ArrowRadius);
                    ctx.DrawGeometry(ArrowBrush, null, geo);
                    ctx.DrawEllipse(ArrowBrush, null, new Point(ArrowRadius, ActualHeight - ArrowRadius), ArrowPointRadius, ArrowPointRadius);
                    break;
                case Directions.RightTop:
                    ctx.DrawEllipse(BackgroundBrush, null, new Point(ActualWidth - ArrowRadius, ArrowRadius), ArrowRadius, ArrowRadius);
                    ctx.DrawGeometry(ArrowBrush, null, geo);
                    ctx.DrawEllipse(ArrowBrush, null, new Point(ActualWidth - ArrowRadius, ArrowRadius), ArrowPointRadius, ArrowPointRadius);
                    break;
                case Directions.RightBottom:
                    ctx.DrawEllipse(BackgroundBrush, null, new Point(ActualWidth - ArrowRadius, ActualHeight - ArrowRadius), ArrowRadius, ArrowRadius);
                    ctx.DrawGeometry(ArrowBrush, null, geo);
                    ctx.DrawEllipse(ArrowBrush, null, new Point(ActualWidth - ArrowRadius, ActualHeight - ArrowRadius), ArrowPointRadius, ArrowPointRadius);
                    break;
            }
        }
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The corner shapes depend on ActualWidth and ActualHeight, so a resize needs a
            // redraw.
            InvalidateVisual();
        }
    }
    #endregion

    #region ECAMPenning
    /// <summary>
    /// Plot of Core's cam against the master position: the slave position (Move), its velocity
    /// or its acceleration, scaled to fit the points and the curve. A position label follows the
    /// mouse along the curve. On the Move plot of a custom cam a point can be dragged with the
    /// left button (Moving) or its slope set with the right button (Incling; the slope guides
    /// stay, Incline, until the mouse leaves the point).
    /// </summary>
    public class ECAMPenning : Canvas
    {
        public enum Types { Move, Velocity, Accelerate }
        public enum Status { None, Moving, Incling, Incline }

        /// <summary>
        /// Pixels left empty on every side of the plot; ToVisual and ToLogical map the logical
        /// ranges into the area inside.
        /// </summary>
        private static readonly double AxisMargin = 16;
        /// <summary>
        /// Distance in pixels within which the mouse picks an item.
        /// </summary>
        private static readonly double PickRadius = 8;
        private static readonly Pen AxisPen = new Pen(Brushes.Gray, 1);
        private static readonly Pen CurvePen = new Pen(new SolidColorBrush(Color.FromArgb(0xFF, 0x13, 0xBD, 0x32)), 1.5);
        private static readonly Brush PointBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0x5A, 0xC3, 0x04));

        /// <summary>
        /// type picks the plotted quantity, movestatus is the edit state the handle reads, and
        /// current is the item under edit or null.
        /// </summary>
        private Types type;
        private Status movestatus;
        private ECAMEntity current;
        /// <summary>
        /// Logical bounds of the plot, refitted by UpdateRange; the defaults keep both spans
        /// non-zero before the first fit.
        /// </summary>
        private double xmin = 0, xmax = 1, ymin = 0, ymax = 1;
        /// <summary>
        /// Both labels are created once and take no hits, so the mouse always reaches the plot
        /// beneath them.
        /// </summary>
        private ECAMPenningModifyLabel ui_modify;
        private ECAMPenningPositionLabel ui_position;

        public ECAMPenning()
        {
            // A background makes the empty parts of the plot take the mouse too.
            Background = Brushes.White;
            ClipToBounds = true;
            ui_modify = new ECAMPenningModifyLabel(this)
            {
                Width = ECAMPenningModifyLabel.DefaultWidth,
                Height = ECAMPenningModifyLabel.DefaultHeight,
                Visibility = Visibility.Collapsed,
                IsHitTestVisible = false
            };
            ui_position = new ECAMPenningPositionLabel() { Visibility = Visibility.Collapsed, IsHitTestVisible = false };
            Children.Add(ui_modify);
            Children.Add(ui_position);
        }

        public ECAMModel Core
        {
            get { return (ECAMModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(ECAMModel), typeof(ECAMPenning), new PropertyMetadata(null, OnPropertyChanged_Core));
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMPenning)
            {
                ((ECAMPenning)d).OnCoreChanged(e);
            }
        }
        /// <summary>
        /// Moves the redraw handler from the old model to the new one for both model and item
        /// changes, then drops the selection, whose item belonged to the old model.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMModel)
            {
                ((ECAMModel)e.OldValue).PropertyChanged -= OnCorePropertyChanged;
                ((ECAMModel)e.OldValue).ItemPropertyChanged -= OnCorePropertyChanged;
            }
            if (e.NewValue is ECAMModel)
            {
                ((ECAMModel)e.NewValue).PropertyChanged += OnCorePropertyChanged;
                ((ECAMModel)e.NewValue).ItemPropertyChanged += OnCorePropertyChanged;
            }
            SetCurrent(null);
            InvalidateVisual();
        }
        private void OnCorePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        public Types Type
        {
            get { return type; }
            // Changing the plotted quantity clears the selection, since items are only edited on
            // the Move plot.
            set { type = value; SetCurrent(null); InvalidateVisual(); }
        }

        public Status MoveStatus
        {
            get { return movestatus; }
        }

        /// <summary>
        /// Value of the plotted quantity at master position x, with Move as the fallback for any
        /// other type. Core must be non-null.
        /// </summary>
        private double ValueAt(double x)
        {
            switch (type)
            {
                case Types.Velocity: return Core.GetVelocity(x);
                case Types.Accelerate: return Core.GetAccelerate(x);
                default: return Core.GetMove(x);
            }
        }

        /// <summary>
        /// NaN and infinities count as gaps: they break the curve and are left out of the fit.
        /// </summary>
        private static bool IsReal(double v)
        {
            return !double.IsNaN(v) && !double.IsInfinity(v);
        }

        /// <summary>
        /// Fits the axes to the points' master range and to the curve (and, for Move, the points)
        /// with a tenth of room above and below; true when the scale changed.
        /// </summary>
        private bool UpdateRange()
        {
            double[] old = { xmin, xmax, ymin, ymax };
            var items = Core.Items;
            // The master range comes from the first and last items, so it relies on Items being
            // ordered by X; with no items it is 0 to 1.
            xmin = items.Count > 0 ? items.First().X : 0;
            xmax = items.Count > 0 ? items.Last().X : 1;
            // A single item or equal ends give a span of 1 from xmin, e.g. a lone item at X 5
            // gives 5 to 6.
            if (!(xmax > xmin)) xmax = xmin + 1;
            // 201 samples, both ends included, across the master range; on the Move plot the
            // items' own Y values are added so every dot fits.
            var ys = Enumerable.Range(0, 201).Select(i => ValueAt(xmin + (xmax - xmin) * i / 200));
            if (type == Types.Move)
                ys = ys.Concat(items.Select(item => item.Y));
            // ToArray runs the sampling once; otherwise Any, Min and Max would each enumerate it
            // and call ValueAt again.
            ys = ys.Where(IsReal).ToArray();
            ymin = ys.Any() ? ys.Min() : 0;
            ymax = ys.Any() ? ys.Max() : 1;
            // A flat curve, e.g. all values 3, is opened to 2..4 so the divisions in ToVisual and
            // ToLogical stay finite.
            if (!(ymax - ymin > 1e-9))
            {
                ymin -= 1;
                ymax += 1;
            }
            // A tenth of the span is added at each end, e.g. 0..10 becomes −1..11.
            double room = (ymax - ymin) / 10;
            ymin -= room;
            ymax += room;
            // Compares exactly with the bounds from before the fit; any difference reports true.
            return !old.SequenceEqual(new[] { xmin, xmax, ymin, ymax });
        }

        /// <summary>
        /// Logical (master, value) to pixels.
        /// </summary>
        public Point ToVisual(double x, double y)
        {
            // The inner size is at least 1 pixel. E.g. with ActualWidth 232, w is 200, so for xmin
            // 0 and xmax 10 the master 5 maps to 16 + 100 = 116; Y is flipped so ymax lands on the
            // top margin.
            double w = Math.Max(1, ActualWidth - AxisMargin * 2), h = Math.Max(1, ActualHeight - AxisMargin * 2);
            return new Point(AxisMargin + (x - xmin) / (xmax - xmin) * w, AxisMargin + (ymax - y) / (ymax - ymin) * h);
        }

        /// <summary>
        /// Pixels to logical (master, value).
        /// </summary>
        public Point ToLogical(double x, double y)
        {
            // Inverse of ToVisual under the same bounds and size.
            double w = Math.Max(1, ActualWidth - AxisMargin * 2), h = Math.Max(1, ActualHeight - AxisMargin * 2);
            return new Point(xmin + (x - AxisMargin) / w * (xmax - xmin), ymax - (y - AxisMargin) / h * (ymax - ymin));
        }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            // Nothing is drawn without a model or when the margins leave no room.
            if (Core == null || ActualWidth <= AxisMargin * 2 || ActualHeight <= AxisMargin * 2)
                return;
            // The scale stays put while a point is dragged, so the point stays under the mouse.
            if (movestatus != Status.Moving && movestatus != Status.Incling && UpdateRange())
                Dispatcher.BeginInvoke((Action)PlaceModifyLabel);
            double left = AxisMargin, right = ActualWidth - AxisMargin;
            // The horizontal axis sits at value 0 when 0 is in range, otherwise on the bottom
            // margin.
            double zero = ymin <= 0 && ymax >= 0 ? ToVisual(xmin, 0).Y : ActualHeight - AxisMargin;
            ctx.DrawLine(AxisPen, new Point(left, AxisMargin), new Point(left, ActualHeight - AxisMargin));
            ctx.DrawLine(AxisPen, new Point(left, zero), new Point(right, zero));
            var geo = new StreamGeometry();
            using (var c = geo.Open())
            {
                // The curve is sampled once per pixel column; a non-real value ends the current
                // figure and the next real one starts a new figure, so gaps show as breaks instead
                // of lines bridging them.
                bool open = false;
                for (double px = left; px <= right; px += 1)
                {
                    double x = ToLogical(px, 0).X;
                    double y = ValueAt(x);
                    if (!IsReal(y))
                    {
                        open = false;
                        continue;
                    }
                    Point p = ToVisual(x, y);
                    if (open)
                    {
                        c.LineTo(p, true, false);
                    }
                    else
                    {
                        c.BeginFigure(p, false, false);
                        open = true;
                    }
                }
            }
            geo.Freeze();
            ctx.DrawGeometry(null, CurvePen, geo);
            // Item dots appear only on the Move plot, where their Y shares the curve's scale.
            if (type == Types.Move)
                foreach (ECAMEntity item in Core.Items)
                    ctx.DrawEllipse(PointBrush, null, ToVisual(item.X, item.Y), 3, 3);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidateVisual();
        }

        /// <summary>
        /// Every selection change goes through here, so the handle's visibility and place always
        /// follow current.
        /// </summary>
        private void SetCurrent(ECAMEntity item)
        {
            current = item;
            PlaceModifyLabel();
        }

        /// <summary>
        /// The handle places itself through ToVisual whenever its Point changes.
        /// </summary>
        private void PlaceModifyLabel()
        {
            if (current == null)
            {
                ui_modify.Visibility = Visibility.Collapsed;
                return;
            }
            ui_modify.Visibility = Visibility.Visible;
            // Point is first reset to NaN so the next assignment is a real change; OnPointChanged
            // then re-places the handle even when the item's X and Y are unchanged but the scale
            // moved. The NaN value itself is ignored there.
            ui_modify.Point = new Point(double.NaN, double.NaN);
            ui_modify.Point = new Point(current.X, current.Y);
            ui_modify.Incline = current.K;
            ui_modify.InvalidateVisual();
        }

        /// <summary>
        /// Only the mouse's master position is used, so the label marks the curve's value there
        /// rather than the mouse's height; outside xmin..xmax or on a non-real value the label is
        /// hidden.
        /// </summary>
        private void ShowPosition(Point p)
        {
            double x = ToLogical(p.X, p.Y).X;
            double y = x >= xmin && x <= xmax ? ValueAt(x) : double.NaN;
            if (!IsReal(y))
            {
                ui_position.Visibility = Visibility.Collapsed;
                return;
            }
            Point v = ToVisual(x, y);
            ui_position.Text1 = string.Format("X: {0:f3}", x);
            ui_position.Text2 = string.Format("Y: {0:f3}", y);
            // The third line shows the selected item's ID and collapses when nothing is selected.
            ui_position.Text3 = current != null ? string.Format("#{0}", current.ID) : string.Empty;
            ui_position.Visibility = Visibility.Visible;
            // Measuring with unlimited space yields the label's own size before layout runs,
            // needed to put its far corner in place.
            ui_position.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = ui_position.DesiredSize;
            // The label sits beside the point, towards the middle of the plot, with its marked
            // corner on the point.
            bool l = v.X < ActualWidth / 2, t = v.Y < ActualHeight / 2;
            ui_position.Direction = l ? (t ? ECAMPenningPositionLabel.Directions.LeftTop : ECAMPenningPositionLabel.Directions.LeftBottom)
                : (t ? ECAMPenningPositionLabel.Directions.RightTop : ECAMPenningPositionLabel.Directions.RightBottom);
            // E.g. a point in the lower right of the plot gets RightBottom, with the label's right
            // and bottom edges on the point.
            SetLeft(ui_position, l ? v.X : v.X - size.Width);
            SetTop(ui_position, t ? v.Y : v.Y - size.Height);
        }

        #region Mouse Events
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Core == null)
                return;
            // The mouse is converted to logical units once; the edit branches use l, the pick uses
            // the pixel position p.
            Point p = e.GetPosition(this);
            Point l = ToLogical(p.X, p.Y);
            switch (movestatus)
            {
                case Status.Moving:
                    // The master position stays between the neighbours; the first point keeps it.
                    if (current.Prev != null)
                    {
                        // E.g. neighbours at 2 and 4 keep X within 2.000001..3.999999, so items
                        // stay ordered by X as UpdateRange expects; Y is not limited.
                        double x = Math.Max(current.Prev.X + 1e-6, l.X);
                        current.X = current.Next != null ? Math.Min(current.Next.X - 1e-6, x) : x;
                    }
                    current.Y = l.Y;
                    // The handle follows the item at once.
                    ui_modify.Point = new Point(current.X, current.Y);
                    break;
                case Status.Incling:
                    // The slope runs from the item to the mouse in logical units, e.g. item (1, 2)
                    // and mouse (3, 6) give K 2; a mouse within 1e-9 of the item's X leaves K
                    // unchanged, avoiding a division by zero.
                    if (Math.Abs(l.X - current.X) > 1e-9)
                    {
                        current.K = (l.Y - current.Y) / (l.X - current.X);
                        ui_modify.Incline = current.K;
                    }
                    break;
                default:
                    // Picking works only on a custom cam's Move plot and takes the first item
                    // within PickRadius pixels. A different pick, including none, resets
                    // movestatus, which also clears a lingering Incline.
                    ECAMEntity item = null;
                    if (type == Types.Move && Core.IsCustom)
                        item = Core.Items.FirstOrDefault(i => (ToVisual(i.X, i.Y) - p).Length <= PickRadius);
                    if (item != current)
                    {
                        movestatus = Status.None;
                        SetCurrent(item);
                    }
                    break;
            }
            // The position label follows the mouse in every state.
            ShowPosition(p);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            StartModify(Status.Moving);
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            StartModify(Status.Incling);
        }

        private void StartModify(Status status)
        {
            // Needs a picked item; a second button pressed during an edit is ignored, so only one
            // edit runs at a time.
            if (current == null || movestatus == Status.Moving || movestatus == Status.Incling)
                return;
            movestatus = status;
            // Capture keeps mouse moves and the button release arriving even when the cursor
            // leaves the plot.
            CaptureMouse();
            // The handle redraws to switch to its active pen and, for Incling, to show its slope
            // guides.
            ui_modify.InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            EndModify(Status.Moving, Status.None);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            // A slope edit ends in Incline, not None, so the handle keeps its guides until a
            // different pick or the mouse leaving resets it.
            EndModify(Status.Incling, Status.Incline);
            // The right button edits here; no context menu follows.
            e.Handled = true;
        }

        /// <summary>
        /// Only the button that started the edit ends it; e.g. a left release during Incling does
        /// nothing. The redraw after releasing capture lets OnRender refit the scale now that the
        /// drag is over.
        /// </summary>
        private void EndModify(Status from, Status to)
        {
            if (movestatus != from)
                return;
            movestatus = to;
            ReleaseMouseCapture();
            InvalidateVisual();
            ui_modify.InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // During an edit, the selection and labels are kept; otherwise leaving clears the
            // selection, its state and the position label.
            if (movestatus == Status.Moving || movestatus == Status.Incling)
                return;
            movestatus = Status.None;
            SetCurrent(null);
            ui_position.Visibility = Visibility.Collapsed;
        }
        #endregion Mouse Events
    }
    #endregion
}
