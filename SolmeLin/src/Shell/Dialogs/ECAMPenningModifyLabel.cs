/*
 * Draws the 54 by 54 edit handle that ECAMPenning places over the selected item. Setting Point, in
 * the parent's logical units, moves the handle through the parent's ToVisual so its centre sits on
 * that point; setting Incline, the item's slope, redraws it. The centre square uses the active pen
 * while the parent is Moving or Incling, and in Incling or Incline two segments along the slope
 * pass through the centre, leaving the square clear. The parent given to the constructor supplies
 * the coordinate mapping and MoveStatus.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    public class ECAMPenningModifyLabel : UserControl
    {
        /// <summary>
        /// Owner plot, whose ToVisual, ToLogical and MoveStatus drive placement and drawing.
        /// </summary>
        private ECAMPenning parent;
        public ECAMPenningModifyLabel(ECAMPenning _parent)
        {
            parent = _parent;
        }
        public static readonly Pen UnactivePen = new Pen(new SolidColorBrush(Color.FromArgb(0xFF, 0x4A, 0x51, 0x04)),3);
        public static readonly Pen ActivePen = new Pen(new SolidColorBrush(Color.FromArgb(0xFF, 0x5A, 0xC3, 0x04)), 3);
        /// <summary>
        /// Handle size; the centre square is RectWidth by RectHeight inside it.
        /// </summary>
        public static readonly double DefaultWidth = 54;
        public static readonly double DefaultHeight = 54;
        public static readonly double RectWidth = 12;
        public static readonly double RectHeight = 12;
        public Point Point
        {
            get { return (Point)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }
        protected static readonly DependencyProperty PointProperty =
            DependencyProperty.Register("Point", typeof(Point), typeof(ECAMPenningModifyLabel), new PropertyMetadata(new Point(double.NaN,double.NaN),OnPropertyChanged_Point));
        private static void OnPropertyChanged_Point(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMPenningModifyLabel)
            {
                ((ECAMPenningModifyLabel)d).OnPointChanged(e);
            }
        }
        /// <summary>
        /// A NaN coordinate, the default, leaves the handle where it is, which ECAMPenning relies
        /// on when resetting Point before re-placing it. E.g. a point that maps to pixel (116, 80)
        /// puts the handle's top-left at (89, 53).
        /// </summary>
        protected virtual void OnPointChanged(DependencyPropertyChangedEventArgs e)
        {
            if (parent == null)
            {
                return;
            }
            if (double.IsNaN(Point.X))
            {
                return;
            }
            if (double.IsNaN(Point.Y))
            {
                return;
            }
            Point p = parent.ToVisual(Point.X, Point.Y);
            p.Y -= DefaultHeight / 2;
            p.X -= DefaultWidth / 2;
            Canvas.SetTop(this, p.Y);
            Canvas.SetLeft(this, p.X);
        }
        public double Incline
        {
            get { return (double)GetValue(InclineProperty); }
            set { SetValue(InclineProperty, value); }
        }
        protected static readonly DependencyProperty InclineProperty =
            DependencyProperty.Register("Incline", typeof(double), typeof(ECAMPenningModifyLabel), new PropertyMetadata(0.0, OnPropertyChanged_Incline));
        private static void OnPropertyChanged_Incline(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMPenningModifyLabel)
            {
                ((ECAMPenningModifyLabel)d).OnInclineChanged(e);
            }
        }
        /// <summary>
        /// A new slope redraws the guides.
        /// </summary>
        protected virtual void OnInclineChanged(DependencyPropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            // Here width and height are half the handle size, i.e. the handle's centre in its own
            // coordinates.
            double width = DefaultWidth / 2;
            double height = DefaultHeight / 2;
            // 上下左右
            double L = 0;
            // L, R and T, W are the handle's outer edges and P, Q and U, V the centre square's
            // edges: 0, 21, 33, 54 on each axis.
            double P = width - RectWidth / 2;
            double Q = width + RectWidth / 2;
            double R = DefaultWidth;
            double T = 0;
            double U = height - RectHeight / 2;
            double V = height + RectHeight / 2;
            double W = DefaultHeight;

            Pen p = (parent.MoveStatus == ECAMPenning.Status.Moving || parent.MoveStatus == ECAMPenning.Status.Incling) ? ActivePen : UnactivePen;
            ctx.DrawRectangle(null, p, new Rect(P, U, RectWidth, RectHeight));
            if (parent.MoveStatus == ECAMPenning.Status.Incling || parent.MoveStatus == ECAMPenning.Status.Incline)
            {
                // 正中心点
                Point center = parent.ToVisual(Point.X, Point.Y);
                bool isVertical = Math.Abs(Incline) <= 0.0001;
                center.Y -= DefaultHeight / 2;
                center.X -= DefaultWidth / 2;
                Point center_log = parent.ToLogical(center.X + width, center.Y + height);
                // Four samples, each taken to logical units: the handle's top-left corner, the
                // square's top-left, the square's bottom-right and the handle's bottom-right.
                Point left_log = parent.ToLogical(center.X + L, center.Y + T);
                Point right_log = parent.ToLogical(center.X + P, center.Y + U);
                Point left2_log = parent.ToLogical(center.X + Q, center.Y + V);
                Point right2_log = parent.ToLogical(center.X + R, center.Y + W);
                // The _ver values keep each sample's X and put its Y on the slope line through the
                // centre; the _vec values keep each Y and put X on the line, skipped when Incline
                // is within 0.0001 of zero so it is never divided by.
                double left_ver = center_log.Y + (left_log.X - center_log.X) * Incline;
                double right_ver = center_log.Y + (right_log.X - center_log.X) * Incline;
                double left2_ver = center_log.Y + (left2_log.X - center_log.X) * Incline;
                double right2_ver = center_log.Y + (right2_log.X - center_log.X) * Incline;
                double left_vec = isVertical ? 0 : (center_log.X + (left_log.Y - center_log.Y) / Incline);
                double right_vec = isVertical ? 0 : (center_log.X + (right_log.Y - center_log.Y) / Incline);
                double left2_vec = isVertical ? 0 : (center_log.X + (left2_log.Y - center_log.Y) / Incline);
                double right2_vec = isVertical ? 0 : (center_log.X + (right2_log.Y - center_log.Y) / Incline);
                // X is kept while the line's rise across the handle's width fits within the
                // handle's logical height; e.g. for a handle spanning X 0..2 with height 1,
                // Incline 0.3 rises 0.6 and keeps X, while Incline 2 rises 4 and keeps Y instead,
                // so the guides stay within the handle.
                if (Math.Abs(right2_ver - left_ver) <= Math.Abs(right2_log.Y - left_log.Y))
                {
                    // 纵向
                    left_log.Y = left_ver;
                    right_log.Y = right_ver;
                    left2_log.Y = left2_ver;
                    right2_log.Y = right2_ver;
                }
                else if(!isVertical)
                {
                    // 横向
                    left_log.X = left_vec;
                    right_log.X = right_vec;
                    left2_log.X = left2_vec;
                    right2_log.X = right2_vec;
                }
                // 转化为像素坐标
                left_log = parent.ToVisual(left_log.X, left_log.Y);
                right_log = parent.ToVisual(right_log.X, right_log.Y);
                left2_log = parent.ToVisual(left2_log.X, left2_log.Y);
                right2_log = parent.ToVisual(right2_log.X, right2_log.Y);
                // 转化为相对坐标
                left_log.X -= center.X;
                left_log.Y -= center.Y;
                right_log.X -= center.X;
                right_log.Y -= center.Y;
                left2_log.X -= center.X;
                left2_log.Y -= center.Y;
                right2_log.X -= center.X;
                right2_log.Y -= center.Y;
                // 作图
                ctx.DrawLine(p, left_log, right_log);
                ctx.DrawLine(p, left2_log, right2_log);
            }
        }
    }
}
