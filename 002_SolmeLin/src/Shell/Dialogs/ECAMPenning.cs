using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SolmeLin.Core.Models;
using SolmeLin.Core.Commands;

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
    /// <summary>
    /// Dark label box with up to three text lines and an optional green quarter-disc marker in one
    /// corner, chosen by Direction.
    /// </summary>
    public class ECAMPenningPositionLabel : UserControl
    {
        /// <summary>
        /// The high nibble picks the side (Left 0x10, Right 0x20) and the low nibble the edge (Top
        /// 0x01, Bottom 0x02). A corner is their OR, so LeftTop = 0x10 | 0x01 = 0x11. Only the four
        /// corner values draw a marker.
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
            // The third line starts collapsed so that an unset Text3 takes no vertical space.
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
                // Shown only when non-empty. Length is read here, so Text3 must not be set to
                // null.
                ui_textblock3.Visibility = value.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private Directions direction;
        public Directions Direction
        {
            get { return direction; }
            set 
            {
                // Skip the redraw when the corner is unchanged.
                if (direction == value)
                {
                    return;
                }
                direction = value;
                InvalidateVisual();
            }
        }
        /// <summary>
        /// Builds the corner wedge first, then paints the background, the inset border and the
        /// marker over them, so the marker ends up on top.
        /// </summary>
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            var geo = new StreamGeometry();
            {
                var width = this.ActualWidth;
                var height = this.ActualHeight;
                // The wedge starts at the corner, runs ArrowRadius along the top or bottom edge,
                // then arcs back to the side edge and closes into a quarter disc around the
                // corner.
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
            // These locals shadow the properties for the drawing calls below.
            var ActualWidth = this.ActualWidth;
            var ActualHeight = this.ActualHeight;
            ctx.DrawRectangle(BackgroundBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));
            // The border is inset by BorderMargin on every side. A 100x40 label gives a 96x36
            // rectangle at (2,2).
            ctx.DrawRoundedRectangle(null, BorderPen, new Rect(BorderMargin, BorderMargin, ActualWidth - BorderMargin * 2, ActualHeight - BorderMargin * 2),2,2);
            switch (direction)
            {
                case Directions.LeftTop:
                    // A background disc of radius 6, centred 6 px in from both edges, hides the
                    // border under the marker. The wedge and a 2 px dot are then drawn over it.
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
        /// <summary>
        /// The corner geometry depends on ActualWidth and ActualHeight, so every resize needs a
        /// full redraw.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidateVisual();
        }
    }
    #endregion
}
