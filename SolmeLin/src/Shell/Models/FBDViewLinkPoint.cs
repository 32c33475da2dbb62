using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A point a dragged wire may be linked to: a pin (Val) or a place on a line (Unit, Offset).
    /// Pooled: Create takes one from the free list and Dispose gives it back.
    /// </summary>
    public class FBDViewLinkPoint : FrameworkElement, IDisposable
    {
        public static double Size = 8;
        public static Brush Fill = Brushes.Orange;

        private static FBDViewLinkPoint FreeEntry = null;

        public static FBDViewLinkPoint Create()
        {
            FBDViewLinkPoint point = FreeEntry ?? new FBDViewLinkPoint();
            FreeEntry = point.freenext;
            point.freenext = null;
            point.isdisposed = false;
            return point;
        }

        private FBDViewLinkPoint freenext;
        private bool isdisposed;
        private FBDViewRowCore row;
        private FBDViewColumnCore column;
        private FBDValueModel val;
        private FBDUnitModel unit;
        private int offset;

        public FBDViewLinkPoint()
        {
            Width = Height = Size;
            IsHitTestVisible = false;
        }

        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            Row = null;
            column = null;
            val = null;
            unit = null;
            offset = 0;
            freenext = FreeEntry;
            FreeEntry = this;
        }

        /// <summary>
        /// Moving the point to another row takes it from the old row's view to the new one's.
        /// </summary>
        public FBDViewRowCore Row
        {
            get { return row; }
            set
            {
                FBDViewRowCore old = row;
                row = null;
                old?.LinkPoint_Remove(this);
                row = value;
                row?.LinkPoint_Add(this);
                _Place();
            }
        }

        public FBDViewColumnCore Column { get { return column; } set { column = value; _Place(); } }
        public FBDValueModel Val { get { return val; } set { val = value; _Place(); } }
        public FBDUnitModel Unit { get { return unit; } set { unit = value; _Place(); } }
        public int Offset { get { return offset; } set { offset = value; _Place(); } }

        /// <summary>
        /// On the left edge of the cell for an input pin, on the right edge for an output pin or a
        /// vertical line, in the middle of the cell for a horizontal line.
        /// </summary>
        private void _Place()
        {
            if (row?.Network == null || column == null)
                return;
            double x = FBDUnitViewModel.GetActualX(row.Network, column.ID);
            if (val?.Format?.IsInput() == true)
                x += FBDUnitViewModel.UnitWidth;
            else if (unit is FBDHLineModel)
                x += FBDUnitViewModel.UnitWidth / 2;
            else if (val == null && unit == null)
                return;
            else if (unit is FBDVLineModel)
                x += FBDUnitViewModel.UnitWidth;
            Canvas.SetLeft(this, x - Size / 2);
            Canvas.SetTop(this, FBDUnitViewModel.UnitHeight / 2 - Size / 2);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            ctx.DrawEllipse(Fill, null, new Point(Size / 2, Size / 2), Size / 2, Size / 2);
        }
    }
}
