/*
 * Draws a grey dashed grid whose cell size follows the ladder model and the global SFC zoom, and
 * moves the grid by whole cells so it stays aligned with a scrolled view. Setting Core runs
 * UpdateAuto(0, 0), which recomputes the cell size, redraws and resets the margin. The fields
 * unitwidth, unitheight, hindex and vindex hold that state and are read by OnRender and the margin
 * code. Callers change the position with UpdateIndex and the cell size with UpdateScale or
 * UpdateAuto.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SolmeLin.Core.Models;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    public class SFCDashTable : UserControl
    {
        /// <summary>
        /// The grid lines are opaque mid grey and 0.75 thick. WPF measures dash lengths in
        /// multiples of the pen thickness, so the 4-on, 4-off pattern is 3 units of line followed
        /// by a gap of 3.
        /// </summary>
        private static readonly Brush Dash_Brush = new SolidColorBrush(new Color() { A = 0xFF, R = 0xA0, G = 0xA0, B = 0xA0 });
        private static readonly Pen Dash_Pen = new Pen(Dash_Brush, 0.75) { DashStyle = new DashStyle(new double[] { 4, 4 }, 0) };

        protected static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(SFCLadderModel), typeof(SFCDashTable), new PropertyMetadata(null, OnPropertyChanged_Core));

        /// <summary>
        /// 容器的基础编辑数据。
        /// </summary>
        public SFCLadderModel Core
        {
            get { return (SFCLadderModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }

        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCDashTable)
                (d as SFCDashTable).OnCoreChanged(e);
        }
        /// <summary>
        /// Every Core change rebuilds the cell size from the new model and resets the grid to cell
        /// index 0, 0.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateAuto(0, 0);
        }

        // 方框默认的宽度和高度。
        private double unitwidth;
        private double unitheight;

        public double UnitWidth { get { return unitwidth; } }
        public double UnitHeight { get { return unitheight; } }

        // 默认的起始下标。
        private int hindex;
        private int vindex;
        public int HIndex { get { return hindex; } }
        public int VIndex { get { return vindex; } }

        /// <summary>
        /// 150 matches the fallback cell size that UpdateAuto uses when Core is null.
        /// </summary>
        public SFCDashTable()
        {
            this.unitwidth = 150.0;
            this.unitheight = 150.0;
        }

        /// <summary>
        /// 调整虚线表格的位移。
        /// </summary>
        /// <param name="_hoffset"></param>
        /// <param name="_voffset"></param>
        public void UpdateIndex(double _hoffset, double _voffset)
        {
            // The offsets are truncated to whole cells, and the margin then places the grid at
            // that cell's origin. For example, a 320 offset with 150-wide cells gives index 2 and
            // a left margin of 300. Because the pattern repeats every cell, the grid still lines
            // up with content that has scrolled 320. Truncation runs toward zero, so -20 gives
            // index 0. The margin is reassigned only when an index changes.
            int HIndex = (int)(_hoffset / unitwidth);
            int VIndex = (int)(_voffset / unitheight);
            if (HIndex != this.hindex || VIndex != this.vindex)
            {
                this.hindex = HIndex;
                this.vindex = VIndex;
                this.Margin = new Thickness(HIndex * unitwidth, VIndex * unitheight, 0, 0);
            }
        }

        /// <summary>
        /// 调整虚线表格的格子大小。
        /// </summary>
        /// <param name="_unitwidth"></param>
        /// <param name="_unitheight"></param>
        public void UpdateScale(double _unitwidth, double _unitheight)
        {
            // This only resizes the cells and redraws. The indices and margin keep their old
            // values until UpdateIndex or UpdateAuto recomputes them.
            this.unitwidth = _unitwidth;
            this.unitheight = _unitheight;
            InvalidateVisual();
        }

        /// <summary>
        /// 自动调整位置。
        /// </summary>
        /// <param name="_hoffset"></param>
        /// <param name="_voffset"></param>
        public void UpdateAuto(double _hoffset, double _voffset)
        {
            // The cell width follows the model's unit width, or 150 when Core is null, scaled by
            // the global horizontal zoom. The height is always 150 scaled by the vertical zoom.
            // The margin is set again after UpdateIndex because the new cell size moves the origin
            // even when the indices stay the same.
            this.unitwidth = (Core != null ? SFCUnitViewModel.GetUnitWidth(Core) : 150) * GlobalSetting.SFCScaleTransform.ScaleX;
            this.unitheight = 150.0 * GlobalSetting.SFCScaleTransform.ScaleY;
            InvalidateVisual();
            UpdateIndex(_hoffset, _voffset);
            this.Margin = new Thickness(hindex * unitwidth, vindex * unitheight, 0, 0);
        }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            // The lines run one extra cell past the control's size so the whole area stays
            // covered. Both loops step by the unit size, so unitwidth and unitheight must be
            // positive for the loops to advance.
            double width = this.ActualWidth + unitwidth;
            double height = this.ActualHeight + unitheight;
            for (double x = 0; x < width; x += unitwidth)
            {
                ctx.DrawLine(Dash_Pen, new Point(x, 0), new Point(x, height));
            }
            for (double y = 0; y < height; y += unitheight)
            {
                ctx.DrawLine(Dash_Pen, new Point(0, y), new Point(width, y));
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The line count depends on ActualWidth and ActualHeight, so a resize has to force a
            // redraw.
            this.InvalidateVisual();
        }
    }
}
