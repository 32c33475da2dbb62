/*
 * Draws a fixed 360 by 180 scene centred in the canvas from Core's values: an X circle resting on
 * a base line at the left, a Y circle at the right ringed by up to 16 triangular knives, and
 * dashed guide lines from the Y circle's centre. Both circle sizes are scaled by one factor so the
 * larger fills the scene's height. PlayerCore supplies the live XAngle and YAngle, and each of its
 * Moved events triggers a redraw that turns the marker on the X circle and the knives on the Y
 * circle. Core and PlayerCore are also passed on to the child ECAMFlyLabel, which is sized to
 * cover the whole canvas.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    #region ECAMFlyPenning
    public class ECAMFlyPenning : Canvas
    {
        /// <summary>
        /// Size of the drawing area that OnRender centres in the canvas; the larger of the two
        /// circles is scaled to PenningHeight.
        /// </summary>
        private static readonly double PenningWidth = 360;
        private static readonly double PenningHeight = 180;
        /// <summary>
        /// Knife length as a fraction of the scaled Y diameter; the Y circle is then shrunk by two
        /// knife lengths so the knives stay inside the scene.
        /// </summary>
        private static readonly double KnifeRate = 0.1;
        private static readonly Brush X_Brush = new SolidColorBrush(new Color(){A = 255,R = 116,G = 141,B = 202});
        private static readonly Brush Y_Brush = new SolidColorBrush(new Color(){A = 255,R = 116,G = 141,B = 202});
        private static readonly Brush Knife_Brush = new SolidColorBrush(new Color() { A = 255, R = 176, G = 176, B = 178 });
        private static readonly Brush X_Border = new SolidColorBrush(new Color(){A = 255,R = 16,G = 16,B = 16});
        private static readonly Brush Y_Border = new SolidColorBrush(new Color(){A = 255,R = 16,G = 16,B = 16});
        private static readonly Brush Knife_Border = new SolidColorBrush(new Color() { A = 255, R = 16, G = 16, B = 16 });
        private static readonly Brush Line_Brush = new SolidColorBrush(new Color() { A = 255, R = 16, G = 16, B = 16 });
        private static readonly Brush Virt_Brush = new SolidColorBrush(new Color() { A = 255, R = 64, G = 64, B = 64 });
        private static readonly Pen X_Pen = new Pen(X_Border, 1.5);
        private static readonly Pen Y_Pen = new Pen(Y_Border, 1.5);
        private static readonly Pen Line_Pen = new Pen(Line_Brush, 1.5);
        private static readonly Pen Knife_Pen = new Pen(Knife_Border, 1.5);
        /// <summary>
        /// Dashed pen, 4 on and 4 off, for the guide lines drawn from the Y centre.
        /// </summary>
        private static readonly Pen Virt_Pen = new Pen(Virt_Brush, 0.75) { DashStyle = new DashStyle(new double[] { 4, 4 }, 0) };

        /// <summary>
        /// Child overlay, created once, sized to the canvas in OnRenderSizeChanged and given Core
        /// and PlayerCore whenever they change.
        /// </summary>
        private ECAMFlyLabel ui_label;

        public ECAMFlyPenning()
        {
            ui_label = new ECAMFlyLabel();
            Children.Add(ui_label);
        }

         public ECAMModel Core
        {
            get { return (ECAMModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        protected static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(ECAMModel), typeof(ECAMFlyPenning), new PropertyMetadata(null, OnPropertyChanged_Core));
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFlyPenning)
            {
                ((ECAMFlyPenning)d).OnCoreChanged(e);
            }
        }
        /// <summary>
        /// Moves the two Core handlers from the old model to the new one, so a replaced model is no
        /// longer listened to, then hands the new model to the label. A null on either side fails
        /// its type test and is skipped.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMModel)
            {
                ECAMModel old_sheet = (ECAMModel)e.OldValue;
                old_sheet.PropertyChanged -= OnCorePropertyChanged;
                old_sheet.ItemPropertyChanged -= OnCoreItemPropertyChanged;
            }
            if (e.NewValue is ECAMModel)
            {
                ECAMModel new_sheet = (ECAMModel)e.NewValue;
                new_sheet.PropertyChanged += OnCorePropertyChanged;
                new_sheet.ItemPropertyChanged += OnCoreItemPropertyChanged;
            }
            ui_label.Core = this.Core;
        }
        private void OnCorePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        private void OnCoreItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        public ECAMPlayerCore PlayerCore
        {
            get { return (ECAMPlayerCore)GetValue(PlayerCoreProperty); }
            set { SetValue(PlayerCoreProperty, value); }
        }
        protected static readonly DependencyProperty PlayerCoreProperty =
            DependencyProperty.Register("PlayerCore", typeof(ECAMPlayerCore), typeof(ECAMFlyPenning), new PropertyMetadata(null, OnPropertyChanged_PlayerCore));
        private static void OnPropertyChanged_PlayerCore(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFlyPenning)
            {
                ((ECAMFlyPenning)d).OnPlayerCoreChanged(e);
            }
        }
        /// <summary>
        /// Same hand-over as OnCoreChanged: Moved is unhooked from the old player and hooked to the
        /// new one, so only the current player's movement redraws the scene.
        /// </summary>
        protected virtual void OnPlayerCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMPlayerCore)
            {
                ECAMPlayerCore old_sheet = (ECAMPlayerCore)e.OldValue;
                old_sheet.Moved -= OnPlayerCoreMoved;
            }
            if (e.NewValue is ECAMPlayerCore)
            {
                ECAMPlayerCore new_sheet = (ECAMPlayerCore)e.NewValue;
                new_sheet.Moved += OnPlayerCoreMoved;
            }
            ui_label.PlayerCore = this.PlayerCore;
        }
        private void OnPlayerCoreMoved(object sender, RoutedEventArgs e)
        {
            InvalidateVisual();
        }
        public ECAMFlyLabel UI_Label
        {
            get { return ui_label; }
        }
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (Core == null)
            {
                return;
            }
            // Here width and height are the left and top offsets that centre the scene; e.g. a 500
            // by 300 canvas gives 70 and 60.
            double width = (ActualWidth - PenningWidth) / 2;
            double height = (ActualHeight - PenningHeight) / 2;
            Rect penning = new Rect(width, height, PenningWidth, PenningHeight);
            double xrad = Core.XRound_D, yrad = Core.YRound_D;
            // Both values are divided by π, then scaled by one factor so the larger becomes
            // PenningHeight; e.g. XRound_D 100 and YRound_D 200 give 31.83 and 63.66, scaled to 90
            // and 180. These values serve as diameters below.
            double xradius = xrad / Math.PI, yradius = yrad / Math.PI;
            double maxradius = Math.Max(xradius, yradius);
            xradius *= PenningHeight / maxradius;
            yradius *= PenningHeight / maxradius;
            // The knife length is a tenth of the Y diameter, e.g. 18 for 180, and each knife
            // triangle is 1.5 times that tall, 27.
            double iradius = yradius * KnifeRate;
            double iradius_quat = iradius * 1.5;
            // Each angle is a RotateTransform in degrees, positive clockwise on screen, applied to
            // a line pointing straight up from the Y centre. syn1 and syn2 lie AngleSyn_D/2 either
            // side of straight down, and since (360 − AngleSyn_D)/2 equals 180 − AngleSyn_D/2, ac
            // is syn1 plus AngleAc_D; e.g. AngleSyn_D 60 and AngleAc_D 30 give syn1 −150, syn2
            // −210 and ac −120.
            double ac = -((360 - Core.AngleSyn_D) / 2 - Core.AngleAc_D);
            double syn1 = -(180 - Core.AngleSyn_D / 2);
            double syn2 = -(180 + Core.AngleSyn_D / 2);
            // ac2 is one knife pitch before ac, e.g. −120 − 90 = −210 with four knives.
            double ac2 = ac - 360.0 / Core.KnifeNumber_I;
            // The shrink comes after the knife length is taken, so that length stays tied to the
            // full diameter; 180 becomes 144, and the circle plus a knife on each side still spans
            // 180.
            yradius -= iradius * 2;
            // The X circle touches the scene's left edge and base line; the Y circle is inset by
            // one knife length from the right and bottom edges, so a knife pointing right or down
            // stays inside.
            Point x_center = new Point(width + xradius / 2, penning.Bottom - xradius / 2);
            Point y_center = new Point(penning.Right - yradius / 2 - iradius, penning.Bottom - yradius / 2 - iradius);
            ctx.DrawEllipse(X_Brush, X_Pen, x_center, xradius / 2, xradius / 2);
            ctx.DrawLine(Line_Pen, penning.BottomLeft, penning.BottomRight);
            if (PlayerCore != null)
            {
                // The marker dot sits a quarter diameter above the X centre and is turned by
                // −XAngle about that centre; the push is popped right after so later drawing is
                // not rotated.
                ctx.PushTransform(new RotateTransform(-PlayerCore.XAngle, x_center.X, x_center.Y));
            }
            ctx.DrawEllipse(X_Border, X_Pen, x_center - new Vector(0, xradius / 4), 2, 2);
            if (PlayerCore != null)
            {
                ctx.Pop();
            }
            // At most 16 knives are drawn whatever KnifeNumber_I is, while their spacing still
            // divides the circle by KnifeNumber_I; the first knife sits at ac.
            for (int i = 0; i < Math.Min(Core.KnifeNumber_I, 16); ++i)
            {
                StreamGeometry geo = new StreamGeometry();
                using (StreamGeometryContext c = geo.Open())
                {
                    // Each knife is an upward triangle: apex u one knife length above the circle's
                    // top, base 1.5 knife lengths lower and so half a knife length inside the
                    // circle, 0.9 knife lengths wide. The circle is drawn after the knives and
                    // covers the part of the base inside it.
                    var u = new Point(penning.Right - yradius / 2 - iradius, penning.Bottom - yradius - iradius * 2);
                    var v = new Point(u.X - iradius_quat * 0.3, u.Y + iradius_quat);
                    var w = new Point(u.X + iradius_quat * 0.3, u.Y + iradius_quat);
                    c.BeginFigure(u, true, true);
                    c.LineTo(v, true, false);
                    c.LineTo(w, true, false);
                }
                ctx.PushTransform(new RotateTransform(ac + 360.0 * i / Core.KnifeNumber_I, y_center.X, y_center.Y));
                if (PlayerCore != null)
                {
                    // YAngle is divided by KnifeNumber_I, so the ring turns by that fraction of
                    // it; e.g. YAngle 360 with four knives turns the ring 90 degrees, one pitch.
                    // The two pushes are popped in reverse order.
                    ctx.PushTransform(new RotateTransform(-PlayerCore.YAngle / Core.KnifeNumber_I, y_center.X, y_center.Y));
                }
                ctx.DrawGeometry(Knife_Brush, Knife_Pen, geo);
                if (PlayerCore != null)
                {
                    ctx.Pop();
                }
                ctx.Pop();
            }
            ctx.DrawEllipse(Y_Brush, Y_Pen, y_center, yradius / 2, yradius / 2);
            // Each dashed line runs from the Y centre straight up to the scene's top and is then
            // rotated into place; the lines mark ac, syn1, syn2 and, with more than one knife,
            // ac2.
            ctx.PushTransform(new RotateTransform(ac, y_center.X, y_center.Y));
            ctx.DrawLine(Virt_Pen, y_center, new Point(y_center.X, penning.Top));
            ctx.Pop();
            ctx.PushTransform(new RotateTransform(syn1, y_center.X, y_center.Y));
            ctx.DrawLine(Virt_Pen, y_center, new Point(y_center.X, penning.Top));
            ctx.Pop();
            ctx.PushTransform(new RotateTransform(syn2, y_center.X, y_center.Y));
            ctx.DrawLine(Virt_Pen, y_center, new Point(y_center.X, penning.Top));
            ctx.Pop();
            if (Core.KnifeNumber_I > 1)
            {
                ctx.PushTransform(new RotateTransform(ac2, y_center.X, y_center.Y));
                ctx.DrawLine(Virt_Pen, y_center, new Point(y_center.X, penning.Top));
                ctx.Pop();
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Clipping to the new size keeps rotated or overflowing drawing inside the control,
            // and the label is stretched to cover it.
            Clip = new RectangleGeometry(new Rect(sizeInfo.NewSize));
            ui_label.Width = sizeInfo.NewSize.Width;
            ui_label.Height = sizeInfo.NewSize.Height;
        }
        #region Mouse Events
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
        }
        #endregion Mouse Events
    }
    #endregion ECAMFlyPenning
}
