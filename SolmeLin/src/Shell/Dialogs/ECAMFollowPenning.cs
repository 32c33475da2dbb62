/*
 * Draws a simple side-view scene on a Canvas: a round part on a baseline, a triangular knife and a
 * block above it. The knife moves according to an ECAMModel and an ECAMPlayerCore. Any change or
 * move event from either object calls InvalidateVisual, and OnRender then redraws from their
 * current values. The canvas owns one ECAMFollowLabel child: it passes Core and PlayerCore on to
 * the label and sizes the label to cover the whole canvas. Without a PlayerCore, the knife and the
 * marker are drawn at rest.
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
    public class ECAMFollowPenning : Canvas
    {
        /// <summary>
        /// The label is created here and added as a child, so ui_label is never null when the
        /// change callbacks and the size callback use it.
        /// </summary>
        public ECAMFollowPenning()
        {
            ui_label = new ECAMFollowLabel();
            Children.Add(ui_label);
        }

        #region Core

        // Using a DependencyProperty as the backing store for Core.  This enables animation, styling, binding, etc...
        protected static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(ECAMModel), typeof(ECAMFollowPenning), new PropertyMetadata(null, OnPropertyChanged_Core));
        public ECAMModel Core
        {
            get { return (ECAMModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFollowPenning)
                ((ECAMFollowPenning)d).OnCoreChanged(e);
        }
        /// <summary>
        /// Moves the model event subscriptions from the old model to the new one, then passes the
        /// new value to the child label so both show the same model.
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
            ui_label.Core = Core;
        }
        /// <summary>
        /// Any model or item change only invalidates the visual. The actual drawing happens later
        /// in OnRender.
        /// </summary>
        void OnCorePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }
        void OnCoreItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        #endregion
        #region PlayerCore

        // Using a DependencyProperty as the backing store for PlayerCore.  This enables animation, styling, binding, etc...
        protected static readonly DependencyProperty PlayerCoreProperty =
            DependencyProperty.Register("PlayerCore", typeof(ECAMPlayerCore), typeof(ECAMFollowPenning), new PropertyMetadata(null, OnPropertyChanged_PlayerCore));
        public ECAMPlayerCore PlayerCore
        {
            get { return (ECAMPlayerCore)GetValue(PlayerCoreProperty); }
            set { SetValue(PlayerCoreProperty, value); }
        }
        private static void OnPropertyChanged_PlayerCore(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMFollowPenning)
                ((ECAMFollowPenning)d).OnPlayerCoreChanged(e);
        }
        /// <summary>
        /// Same handover as for Core, for the player's Moved event, followed by passing the player
        /// on to the label.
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
            ui_label.PlayerCore = PlayerCore;
        }
        void OnPlayerCoreMoved(object sender, RoutedEventArgs e)
        {
            InvalidateVisual();
        }

        #endregion

        private ECAMFollowLabel ui_label;
        public ECAMFollowLabel UI_Label { get { return ui_label; } }

        /// <summary>
        /// Size of the layout area, in pixels. The Y values place and size the block, Y_Total is
        /// the pixel length that YTotal_D is mapped to, and Knife_Length is both the knife's lift
        /// range and the gap between the baseline and the block.
        /// </summary>
        private static readonly double PenningWidth = 360;
        private static readonly double PenningHeight = 80;
        private static readonly double Y_Width = 60;
        private static readonly double Y_Height = 32;
        private static readonly double Y_Left = 80;
        private static readonly double Y_Total = 200;
        private static readonly double Knife_Length = 16;
        private static readonly Brush X_Brush = new SolidColorBrush(Color.FromArgb(255, 116, 141, 202));
        private static readonly Brush Y_Brush = new SolidColorBrush(Color.FromArgb(255, 116, 141, 202));
        private static readonly Brush Knife_Brush = new SolidColorBrush(Color.FromArgb(255, 176, 176, 178));
        private static readonly Brush X_Border = new SolidColorBrush(Color.FromArgb(255, 16, 16, 16));
        private static readonly Brush Y_Border = new SolidColorBrush(Color.FromArgb(255, 16, 16, 16));
        private static readonly Brush Knife_Border = new SolidColorBrush(Color.FromArgb(255, 16, 16, 16));
        private static readonly Brush Line_Brush = new SolidColorBrush(Color.FromArgb(255, 16, 16, 16));
        private static readonly Brush Virt_Brush = new SolidColorBrush(Color.FromArgb(255, 64, 64, 64));
        private static readonly Pen X_Pen = new Pen(X_Border, 1.5);
        private static readonly Pen Y_Pen = new Pen(Y_Border, 1.5);
        private static readonly Pen Line_Pen = new Pen(Line_Brush, 1.5);
        private static readonly Pen Knife_Pen = new Pen(Knife_Border, 1.5);
        private static readonly Pen Virt_Pen = new Pen(Virt_Brush, 0.75)
        {
            DashStyle = new DashStyle(new double[] { 4, 4 }, 0)
        };

        /// <summary>
        /// The order of pushes and pops matters. Each PushTransform happens only when PlayerCore is
        /// set, and each Pop is guarded by the same check, so the stack is balanced in both cases.
        /// </summary>
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (Core == null)
                return;
            StreamGeometry knife1 = new StreamGeometry();
            double x_left = (ActualWidth - PenningWidth) / 2;
            double y_top = (ActualHeight - PenningHeight) / 2;
            Rect r1 = new Rect(x_left, y_top, PenningWidth, PenningHeight);
            double knife_half = Knife_Length + 4;

            double xround = Core.XRound_D;
            double r_x = xround / Math.PI;
            // Dividing the circumference by pi gives the model diameter r_x, which is mapped into
            // pixels as r_y. For example, XRound_D 314.16, YTotal_D 400 and Y_Total 200 give r_x =
            // 100 and r_y = 50.
            double r_y = r_x * Y_Total / Core.YTotal_D;
            // The circle sits in the left corner of the layout area and touches the bottom line.
            // With r_y = 50, its center is 25 px right of x_left and 25 px above the bottom.
            Point center1 = new Point(x_left + r_y / 2, r1.Bottom - r_y / 2);

            ctx.DrawEllipse(X_Brush, X_Pen, center1, r_y / 2, r_y / 2);

            if (PlayerCore != null)
                ctx.PushTransform(new RotateTransform(-PlayerCore.XAngle, center1.X, center1.Y));
            // A 2 px dot at half the radius above the center. The rotation turns it by XAngle
            // counterclockwise on screen, so it shows the part's rotation.
            ctx.DrawEllipse(X_Border, X_Pen, center1 - new Vector(0, r_y / 4), 2, 2);
            if (PlayerCore != null)
                ctx.Pop();
            ctx.DrawLine(Line_Pen, r1.BottomLeft, r1.BottomRight);

            if (PlayerCore != null)
            {
                // xpulse is the model position at the middle of the sync span. xratio grows from 0
                // at that point to 1 at one full XSyn_D away. For example, XAc_D 20 and XSyn_D 40
                // give xpulse 40; a XPeriodMM of 50 then gives xratio 0.25, which lifts the knife
                // 4 px.
                double xpulse = Core.XAc_D + Core.XSyn_D / 2;
                // Horizontal shift that maps PlayerCore.Y into pixels with the same ratio as the
                // circle. With Y = 100, r_x = 100 and r_y = 50, the shift is 50 px. It stays
                // pushed for the block and the dashed line as well.
                ctx.PushTransform(new MatrixTransform(new Matrix(1, 0, 0, 1, PlayerCore.Y / r_x * r_y, 0)));
                double xratio = Math.Min(1, Math.Abs(PlayerCore.XPeriodMM - xpulse) / Core.XSyn_D);
                ctx.PushTransform(new MatrixTransform(new Matrix(1, 0, 0, 1, 0, -xratio * Knife_Length)));
            }
            {
                using (StreamGeometryContext sgc = knife1.Open())
                {
                    // The knife is a closed, filled triangle. Its tip is on the baseline below the
                    // middle of the block, and its base is 20 px higher and 12 px wide.
                    Point center2 = new Point(x_left + Y_Left + Y_Width / 2, r1.Bottom);
                    Point pa = new Point(center2.X - knife_half * 0.3, center2.Y - knife_half);
                    Point pb = new Point(center2.X + knife_half * 0.3, center2.Y - knife_half);

                    sgc.BeginFigure(center2, true, true);
                    sgc.LineTo(pa, true, false);
                    sgc.LineTo(pb, true, false);
                }
                ctx.DrawGeometry(Knife_Brush, Knife_Pen, knife1);
            }
            // Removes only the vertical lift, so the block and the dashed line below still follow
            // the horizontal shift but do not rise with the knife.
            if (PlayerCore != null)
                ctx.Pop();

            // The block's bottom edge is Knife_Length above the baseline.
            ctx.DrawRectangle(Y_Brush, Y_Pen, new Rect(x_left + Y_Left, r1.Bottom - Y_Height - Knife_Length, Y_Width, Y_Height));
            // The dashed center line runs from 32 px above the block down to the baseline, through
            // the knife tip's resting position.
            ctx.DrawLine(Virt_Pen, new Point(x_left + Y_Left + Y_Width / 2, r1.Bottom - Y_Height - Knife_Length - 32), new Point(x_left + Y_Left + Y_Width / 2, r1.Bottom));

            // Removes the horizontal shift pushed before the knife.
            if (PlayerCore != null)
                ctx.Pop();
        }

        /// <summary>
        /// Clipping to the new size keeps drawing inside the canvas. Resizing the label to match
        /// keeps the overlay covering the whole canvas.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            this.Clip = new RectangleGeometry(new Rect(sizeInfo.NewSize));
            ui_label.Width = sizeInfo.NewSize.Width;
            ui_label.Height = sizeInfo.NewSize.Height;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
        }
    }
}
