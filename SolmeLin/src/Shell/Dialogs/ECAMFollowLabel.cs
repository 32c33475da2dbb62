/*
 * Draws a fixed diagram centred in a 360 by 80 box: four vertical ticks in a row, three coloured
 * double-headed arrows between neighbouring ticks, and three captions in the matching colours
 * above them. OnRender takes all positions from the ECAMModel in Core, scaled by its XRound_D and
 * YTotal_D, with tick positions from Items[1] to Items[3]. The Core and PlayerCore change
 * callbacks move event subscriptions from the old object to the new one, so only the current
 * objects are listened to. The control repaints when it becomes visible.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    public class ECAMFollowLabel : UserControl
    {
        #region 常量定义
        /// <summary>
        /// Layout sizes in device-independent pixels. Y_Left plus half of Y_Width puts the first
        /// tick 110 from the box's left edge, and Y_Height plus Knife_Length lift the tick row 48
        /// above the box's bottom.
        /// </summary>
        static readonly double PenningWidth = 360.0;
        static readonly double PenningHeight = 80.0;
        static readonly double Y_Width = 60.0;
        static readonly double Y_Height = 32.0;
        static readonly double Y_Left = 80.0;
        /// <summary>
        /// Pixel width that a Y equal to the model's YTotal_D spans. With YTotal_D 100, a Y of 25
        /// lands 50 to the right of the first tick.
        /// </summary>
        static readonly double Y_Total = 200.0;
        static readonly double Knife_Length = 16.0;
        /// <summary>
        /// The ticks use Normal_Brush; each tinted brush, also wrapped in a 1.5-wide pen below,
        /// colours one arrow and its caption.
        /// </summary>
        static readonly Brush Normal_Brush = new SolidColorBrush(new Color() { A = 255, R = 16, G = 16, B = 16 });
        static readonly Brush Angle1_Brush = new SolidColorBrush(new Color() { A = 255, R = 100, G = 7, B = 8 });
        static readonly Brush Angle2_Brush = new SolidColorBrush(new Color() { A = 255, R = 7, G = 100, B = 8 });
        static readonly Brush Angle3_Brush = new SolidColorBrush(new Color() { A = 255, R = 7, G = 8, B = 100 });
        static readonly Pen Normal_Pen = new Pen(Normal_Brush, 1.5);
        static readonly Pen Angle1_Pen = new Pen(Angle1_Brush, 1.5);
        static readonly Pen Angle2_Pen = new Pen(Angle2_Brush, 1.5);
        static readonly Pen Angle3_Pen = new Pen(Angle3_Brush, 1.5);
        static readonly Typeface Font_Typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        static readonly double Font_Size = 12.0;
        #endregion
        #region 依赖属性
        /// <summary>
        /// The default is null, so OnRender draws nothing until a model is assigned.
        /// </summary>
        protected static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(ECAMModel), typeof(ECAMFollowLabel), new PropertyMetadata(null, OnPropertyChanged_Core));
        public ECAMFollowLabel() : base()
        {
        }

        public ECAMModel Core
        {
            get { return (ECAMModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }

        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFollowLabel)
                ((ECAMFollowLabel)d).OnCoreChanged(e);
        }

        /// <summary>
        /// Each side is handled only if it holds an ECAMModel. The old model is detached first, so
        /// a replaced model keeps no handler on this control. OnPlayerCoreChanged follows the same
        /// pattern for Moved.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMModel)
            {
                ECAMModel model = (ECAMModel)e.OldValue;
                model.PropertyChanged -= OnCorePropertyChanged;
                model.ItemPropertyChanged -= OnCoreItemPropertyChanged;
            }
            if (e.NewValue is ECAMModel)
            {
                ECAMModel model = (ECAMModel)e.NewValue;
                model.PropertyChanged += OnCorePropertyChanged;
                model.ItemPropertyChanged += OnCoreItemPropertyChanged;
            }
        }

        private void OnCorePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void OnCoreItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        protected static readonly DependencyProperty PlayerCoreProperty = DependencyProperty.Register("PlayerCore", typeof(ECAMPlayerCore), typeof(ECAMFollowLabel), new PropertyMetadata(null, OnPropertyChanged_PlayerCore));
        public ECAMPlayerCore PlayerCore
        {
            get { return (ECAMPlayerCore)GetValue(PlayerCoreProperty); }
            set { SetValue(PlayerCoreProperty, value); }
        }

        private static void OnPropertyChanged_PlayerCore(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFollowLabel)
                ((ECAMFollowLabel)d).OnPlayerCoreChanged(e);
        }

        protected virtual void OnPlayerCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMPlayerCore)
            {
                ECAMPlayerCore playerCore = (ECAMPlayerCore)e.OldValue;
                playerCore.Moved -= OnPlayerCoreMoved;
            }
            if (e.NewValue is ECAMPlayerCore)
            {
                ECAMPlayerCore playerCore = (ECAMPlayerCore)e.NewValue;
                playerCore.Moved += OnPlayerCoreMoved;
            }
        }

        private void OnPlayerCoreMoved(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Invalidates only on a false-to-true change of IsVisible; all other changes go only
            // to the base handler.
            if (e.Property == IsVisibleProperty && e.OldValue is bool && e.NewValue is bool)
                if (!(bool)e.OldValue && (bool)e.NewValue)
                    InvalidateVisual();
        }

        /// <summary>
        /// Draws the line, then a triangle at each end that is filled with the pen's brush and
        /// outlined with the pen. The heads use fixed horizontal offsets: 5 long and 4 high, with
        /// the tip on the endpoint. The p1 head points right and the p2 head points left, so they
        /// point outward when p1 is the right-hand point.
        /// </summary>
        protected void DrawArrow(DrawingContext ctx, Pen pen, Point p1, Point p2)
        {
            ctx.DrawLine(pen, p1, p2);
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext sgc = streamGeometry.Open())
            {
                Point pt1 = p1 + new Vector(-5.0, -2.0);
                Point pt2 = p1 + new Vector(-5.0, 2.0);
                sgc.BeginFigure(p1, true, true);
                sgc.LineTo(pt1, true, false);
                sgc.LineTo(pt2, true, false);
            }
            ctx.DrawGeometry(pen.Brush, pen, streamGeometry);
            streamGeometry = new StreamGeometry();
            using (StreamGeometryContext sgc = streamGeometry.Open())
            {
                Point pt1 = p2 + new Vector(+5.0, -2.0);
                Point pt2 = p2 + new Vector(+5.0, 2.0);
                sgc.BeginFigure(p2, true, true);
                sgc.LineTo(pt1, true, false);
                sgc.LineTo(pt2, true, false);
            }
            ctx.DrawGeometry(pen.Brush, pen, streamGeometry);
        }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (Core == null) //防止绑定失效
                return;
            // Centres the box. With ActualWidth 560, left is 100. Below a width of 360, left is
            // negative and the box overflows on both sides.
            double left = (ActualWidth - PenningWidth) / 2;
            double top = (ActualHeight - PenningHeight) / 2;
            Rect mainRect = new Rect(left, top, PenningWidth, PenningHeight);
            // While XRound_D is nonzero, circleLength cancels in the tick formula below, so each
            // offset is Y × Y_Total / YTotal_D. A zero XRound_D makes every offset NaN.
            double circleLength = Core.XRound_D / Math.PI;
            double yRatio = circleLength * Y_Total / Core.YTotal_D;
            double XMax = Core.YPlsMm_D;
            double YX = left + Y_Left + Y_Width / 2;
            // Items[1..3] must exist, so Items needs at least four entries or an index exception
            // is thrown. Each tick lies at YX + Y / circleLength * yRatio from the origin 110 to
            // the right of mainRect's left edge.
            double Y1X = YX + Core.Items[1].Y / circleLength * yRatio;
            double Y2X = YX + Core.Items[2].Y / circleLength * yRatio;
            double Y3X = YX + Core.Items[3].Y / circleLength * yRatio;
            // Levels are measured up from the box's bottom. Ticks run from YY up 20 to Angle2, and
            // the arrows sit at Angle1, halfway up. With ActualHeight 200, the box spans 60 to
            // 140, so YY is 92, Angle1 82 and Angle2 72.
            double YY = mainRect.Bottom - Y_Height - Knife_Length;
            double Angle1 = YY - 10;
            double Angle2 = Angle1 - 10;
            ctx.DrawLine(Normal_Pen, new Point(YX, YY), new Point(YX, Angle2));
            ctx.DrawLine(Normal_Pen, new Point(Y1X, YY), new Point(Y1X, Angle2));
            ctx.DrawLine(Normal_Pen, new Point(Y2X, YY), new Point(Y2X, Angle2));
            ctx.DrawLine(Normal_Pen, new Point(Y3X, YY), new Point(Y3X, Angle2));
            // Each arrow joins a tick to the previous one and passes the higher-index tick as p1,
            // so with increasing Y values both heads point outward.
            DrawArrow(ctx, Angle1_Pen, new Point(Y1X, Angle1), new Point(YX, Angle1));
            DrawArrow(ctx, Angle2_Pen, new Point(Y2X, Angle1), new Point(Y1X, Angle1));
            DrawArrow(ctx, Angle3_Pen, new Point(Y3X, Angle1), new Point(Y2X, Angle1));
            // Captions for the follower-axis acceleration, synchronisation and deceleration
            // distances, in the order of the arrows. They are rebuilt on every render with the
            // current UI culture.
            FormattedText AccelDistanceString = new FormattedText("从轴加速距离", Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, Font_Typeface, Font_Size, Angle1_Brush);
            FormattedText SyncDistanceString = new FormattedText("从轴同步距离", Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, Font_Typeface, Font_Size, Angle2_Brush);
            FormattedText DecelDistanceString = new FormattedText("从轴减速距离", Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, Font_Typeface, Font_Size, Angle3_Brush);
            // The caption row starts 30 left of the first tick, and its top sits Font_Size plus 8,
            // which is 20, above the tick tops.
            double dx = left + Y_Left;
            double dy = Angle2 - Font_Size - 8;
            ctx.DrawText(AccelDistanceString, new Point(dx, dy));
            // Each caption follows the previous one's measured width plus a gap of 16, so caption
            // placement ignores tick positions.
            dx += AccelDistanceString.Width + 16;
            ctx.DrawText(SyncDistanceString, new Point(dx, dy));
            dx += SyncDistanceString.Width + 16;
            ctx.DrawText(DecelDistanceString, new Point(dx, dy));
        }
    }
}
