/*
 * Draws a static angle diagram from an ECAMModel: three colored arcs with text labels around one
 * point near the bottom-right of a centered 360 by 180 area. Assigning Core or PlayerCore
 * subscribes the control to that object's change events and unsubscribes it from the one it
 * replaced. Drawing happens only in OnRender, which reads the current Core values each time it
 * runs. The control redraws when it turns visible again. If Core is null, only the base rendering
 * is done.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    public class ECAMFlyLabel : UserControl
    {
        #region Core

        // Using a DependencyProperty as the backing store for Core.  This enables animation, styling, binding, etc...
        protected static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(ECAMModel), typeof(ECAMFlyLabel), new PropertyMetadata(null, OnPropertyChanged_Core));
        /// <summary>
        /// Model whose angle and round values OnRender reads; while it is assigned, the control is
        /// subscribed to its PropertyChanged and ItemPropertyChanged events.
        /// </summary>
        public ECAMModel Core
        {
            get { return (ECAMModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        /// <summary>
        /// The static callback passes the change on to the instance, so subclasses can override
        /// OnCoreChanged.
        /// </summary>
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFlyLabel)
                ((ECAMFlyLabel)d).OnCoreChanged(e);
        }
        /// <summary>
        /// Unsubscribing from the old model before subscribing to the new one keeps a replaced
        /// model from still reaching this control, and keeps a re-assigned model from being
        /// subscribed twice.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMModel)
            {
                ECAMModel o = (ECAMModel)e.OldValue;
                o.PropertyChanged -= OnCorePropertyChanged;
                o.ItemPropertyChanged -= OnCoreItemPropertyChanged;
            }
            if (e.NewValue is ECAMModel)
            {
                ECAMModel o = (ECAMModel)e.NewValue;
                o.PropertyChanged += OnCorePropertyChanged;
                o.ItemPropertyChanged += OnCoreItemPropertyChanged;
            }
        }
        void OnCorePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        void OnCoreItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        #endregion
        #region PlayerCore

        // Using a DependencyProperty as the backing store for PlayerCore.  This enables animation, styling, binding, etc...
        protected static readonly DependencyProperty PlayerCoreProperty =
            DependencyProperty.Register("PlayerCore", typeof(ECAMPlayerCore), typeof(ECAMFlyLabel), new PropertyMetadata(null, OnPropertyChanged_PlayerCore));
        public ECAMPlayerCore PlayerCore
        {
            get { return (ECAMPlayerCore)GetValue(PlayerCoreProperty); }
            set { SetValue(PlayerCoreProperty, value); }
        }
        private static void OnPropertyChanged_PlayerCore(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFlyLabel)
                ((ECAMFlyLabel)d).OnPlayerCoreChanged(e);
        }
        /// <summary>
        /// Same handover as OnCoreChanged, for the Moved event of the player object.
        /// </summary>
        protected virtual void OnPlayerCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMPlayerCore)
            {
                ECAMPlayerCore o = (ECAMPlayerCore)e.OldValue;
                o.Moved -= OnPlayerCoreMoved;
            }
            if (e.NewValue is ECAMPlayerCore)
            {
                ECAMPlayerCore o = (ECAMPlayerCore)e.NewValue;
                o.Moved += OnPlayerCoreMoved;
            }
        }
        void OnPlayerCoreMoved(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// When IsVisible goes from false to true, InvalidateVisual forces a new OnRender, so the
        /// diagram is drawn from the Core values current at that moment.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsVisibleProperty)
            {
                if (e.OldValue is bool && e.NewValue is bool && !(bool)(e.OldValue) && (bool)(e.NewValue))
                {
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Size of the layout area, centered in the control. The three arc radii grow by 3 px so
        /// the arcs sit side by side instead of on top of each other.
        /// </summary>
        private static readonly double PenningWidth = 360;
        private static readonly double PenningHeight = 180;
        private static readonly double Pen1Radius = 15;
        private static readonly double Pen2Radius = 18;
        private static readonly double Pen3Radius = 21;
        /// <summary>
        /// Fraction of the scaled circle diameter removed from each side of it in OnRender.
        /// </summary>
        private static readonly double KnifeRate = 0.1;
        private static readonly Brush Angle1_Brush = new SolidColorBrush(Color.FromArgb(255, 100, 7, 8));
        private static readonly Brush Angle2_Brush = new SolidColorBrush(Color.FromArgb(255, 7, 100, 8));
        private static readonly Brush Angle3_Brush = new SolidColorBrush(Color.FromArgb(255, 7, 8, 100));
        private static readonly Pen Angle1_Pen = new Pen(Angle1_Brush, 1.5);
        private static readonly Pen Angle2_Pen = new Pen(Angle2_Brush, 1.5);
        private static readonly Pen Angle3_Pen = new Pen(Angle3_Brush, 1.5);
        /// <summary>
        /// Fixed font family and size shared by the three angle labels.
        /// </summary>
        private static readonly Typeface Font_Typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        private static readonly double Font_Size = 14;

        /// <summary>
        /// Turns an angle in degrees into a point on a circle around ycenter. Zero points straight
        /// up and positive angles turn clockwise on screen. For example, angle -90, radius 15 and
        /// center (100,100) give sin = -1 and cos = 0, so the point is (85,100).
        /// </summary>
        protected Point GetPoint(double angle, double radius, Point ycenter)
        {
            angle = (angle * Math.PI / 180.0);
            double rsin = Math.Sin(angle), rcos = Math.Cos(angle);
            return new Point(ycenter.X + radius * rsin, ycenter.Y - radius * rcos);
        }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (Core == null)
                return;
            // Negative angles lie left of the top, in GetPoint's convention. With AngleSyn_D 60,
            // AngleAc_D 30 and KnifeNumber_I 2: a1 = -(150 - 30) = -120, a2 = -150, a3 = -210, a4
            // = -120 - 180 = -300. The spans are then 30, 60 and 90 degrees.
            double a1 = -((360 - Core.AngleSyn_D) / 2 - Core.AngleAc_D);
            double a2 = -(180 - Core.AngleSyn_D / 2);
            double a3 = -(180 + Core.AngleSyn_D / 2);
            double a4 = a1 - 360.0 / Core.KnifeNumber_I;
            double x_left = (ActualWidth - PenningWidth) / 2;
            double y_top = (ActualHeight - PenningHeight) / 2;
            Rect r1 = new Rect(x_left, y_top, PenningWidth, PenningHeight);
            double xround = Core.XRound_D;
            double yround = Core.YRound_D;
            // Dividing each round value by pi gives a diameter. Both diameters are then scaled so
            // the larger one equals PenningHeight. For example, rounds of 314.16 and 628.32 give
            // 100 and 200, which become 90 and 180.
            double r_x = xround / Math.PI;
            double r_y = yround / Math.PI;
            double r_max = Math.Max(r_x, r_y);
            r_x /= r_max / PenningHeight;
            r_y /= r_max / PenningHeight;
            // Continuing that example: y_height = 18, so r_y shrinks to 144. The circle center is
            // then placed 72 + 18 px in from the right and bottom edges of the layout area.
            double y_height = r_y * KnifeRate;
            r_y -= y_height * 2;
            Point center2 = new Point(r1.Right - r_y / 2 - y_height, r1.Bottom - r_y / 2 - y_height);
            FormattedText ft = null;
            StreamGeometry fig1 = new StreamGeometry();
            using (StreamGeometryContext sgc = fig1.Open())
            {
                // The arc runs counterclockwise from a1 down to a2. The large-arc flag is set when
                // the span reaches 180 degrees, so ArcTo takes the long way round instead of the
                // short one.
                sgc.BeginFigure(GetPoint(a1, Pen1Radius, center2), false, false);
                sgc.ArcTo(GetPoint(a2, Pen1Radius, center2), new Size(Pen1Radius, Pen1Radius), 0, a1 - a2 >= 180, SweepDirection.Counterclockwise, true, false);
            };
            ctx.DrawGeometry(null, Angle1_Pen, fig1);
            ft = new FormattedText("加速角度", Thread.CurrentThread.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, Font_Typeface, Font_Size, Angle1_Brush);
            // The label is placed 10 degrees past the middle of the first arc, on the scaled
            // circle radius rather than the small pen radius. DrawText puts the text's top-left
            // corner at that point.
            ctx.DrawText(ft, GetPoint((a2 + a1) / 2 + 10, r_y / 2, center2));

            StreamGeometry fig2 = new StreamGeometry();
            using (StreamGeometryContext sgc = fig2.Open())
            {
                sgc.BeginFigure(GetPoint(a2, Pen2Radius, center2), false, false);
                sgc.ArcTo(GetPoint(a3, Pen2Radius, center2), new Size(Pen2Radius, Pen2Radius), 0, a2 - a3 >= 180, SweepDirection.Counterclockwise, true, false);
            };
            ctx.DrawGeometry(null, Angle2_Pen, fig2);
            ft = new FormattedText("同步角度", Thread.CurrentThread.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, Font_Typeface, Font_Size, Angle2_Brush);
            // The second label is anchored 10 degrees past the end of its arc, one font size
            // outside the pen radius.
            ctx.DrawText(ft, GetPoint(a3 + 10, Pen2Radius + Font_Size, center2));

            StreamGeometry fig3 = new StreamGeometry();
            using (StreamGeometryContext sgc = fig3.Open())
            {
                sgc.BeginFigure(GetPoint(a3, Pen3Radius, center2), false, false);
                sgc.ArcTo(GetPoint(a4, Pen3Radius, center2), new Size(Pen2Radius, Pen2Radius), 0, a3 - a4 >= 180, SweepDirection.Counterclockwise, true, false);
            };
            ctx.DrawGeometry(null, Angle3_Pen, fig3);
            ft = new FormattedText("减速角度", Thread.CurrentThread.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, Font_Typeface, Font_Size, Angle3_Brush);
            // The third label sits at the middle angle of its arc, one font size outside the arc
            // radius.
            ctx.DrawText(ft, GetPoint((a3 + a4) / 2, Pen3Radius + Font_Size, center2));
        }
    }
}
