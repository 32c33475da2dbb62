using System;
using System.Windows;
using System.Windows.Media;
using SolmeLin.Core.Models;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Fills the selected cells of a line, and the cells of the compare pairs of its network: on
    /// the snapshot side (CX/CY) and on the current side (X/Y) in their own colours.
    /// </summary>
    public class TextLineSelectAreaDrawer : TextLineBaseDrawer
    {
        public TextLineSelectAreaDrawer(TextLineBaseView _parent) : base(_parent)
        {
        }

        public override void Update()
        {
            using (DrawingContext ctx = RenderOpen())
            {
                if (Info == null) return;
                double h = TextLineBaseView.GetHeight(Info);
                TextLineSelectArea area = (Info.Parent as TextLineDiagramViewModel)?.SelectAreaInfo?.NewArea;
                if (area != null && area.Contain(Info))
                    Fill(ctx, SelectArea_Brush, area, h);
                TextLineNetworkInfo netinfo = Info.Network?.TextInfo as TextLineNetworkInfo;
                if (netinfo == null) return;
                bool snapshot = Info.Network is CompareNetworkModel;
                foreach (CompareLadderPair pair in netinfo.ComparePairs)
                {
                    TextLineSelectArea range = snapshot
                        ? Range(pair.CmpNetStart, pair.CmpNetEnd, pair.CX1, pair.CX2, pair.CY1, pair.CY2)
                        : Range(pair.NetStart, pair.NetEnd, pair.X1, pair.X2, pair.Y1, pair.Y2);
                    if (range.Contain(Info))
                        Fill(ctx, snapshot ? CompareOrigin_Brush : CompareModify_Brush, range, h);
                }
            }
        }

        private static TextLineSelectArea Range(int netstart, int netend, int x1, int x2, int y1, int y2)
        {
            return new TextLineSelectArea(netstart == netend ? SelectAreaCore.Status.SelectRange : SelectAreaCore.Status.SelectCross,
                netstart, netend, x1, x2, y1, y2);
        }

        /// <summary>
        /// A range fills the columns it shares with this line's strip; a run of networks fills the
        /// whole line.
        /// </summary>
        private void Fill(DrawingContext ctx, Brush brush, TextLineSelectArea area, double h)
        {
            int cap = GlobalSetting.LadderXCapacity;
            int l = 0, r = cap - 1;
            if (area.State == SelectAreaCore.Status.SelectRange)
            {
                int strip = cap * (Info.RowEx + 1);
                l = Math.Max(area.XStart - strip, 0);
                r = Math.Min(area.XEnd - strip, cap - 1);
                if (l > r) return;
            }
            double x = Left_Width + l * Unit_Width;
            double width = (r - l + 1) * Unit_Width + (r == cap - 1 ? UnitOut_Width - Unit_Width : 0);
            ctx.DrawRectangle(brush, null, new Rect(x, 0, width, h));
        }
    }
}
