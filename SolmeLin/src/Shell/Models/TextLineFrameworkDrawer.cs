/*
 * Draws the fixed frame of one text line, based on its type: title backgrounds and the network's
 * expand box, rails and the output cell for ladder lines, and the underline under a block's last
 * line. The height comes from TextLineBaseView.GetHeight, so the frame follows the line's real
 * size. Lines of a disposed diagram or network are skipped.
 */
using System.Windows;
using System.Windows.Media;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Draws the frame of a line: the title backgrounds, the left rail with the network's expand
    /// box, the side rails and output box of ladder lines, and the underline closing a row.
    /// </summary>
    public class TextLineFrameworkDrawer : TextLineBaseDrawer
    {
        public TextLineFrameworkDrawer(TextLineBaseView _parent) : base(_parent)
        {
        }

        public override void Update()
        {
            using (DrawingContext ctx = RenderOpen())
            {
                if (Info == null) return;
                // Nothing is drawn for a line whose diagram or network is already disposed.
                if (Info.Diagram != null && Info.Diagram.IsDisposed) return;
                if (Info.Network != null && Info.Network.IsDisposed) return;
                double h = TextLineBaseView.GetHeight(Info);
                // The right edge of the cell area is the left rail width plus the width of all
                // unit columns.
                double right = Left_Width + UnitAll_Width;
                switch (Info.Type)
                {
                    case TextLineBaseInfo.Types.Diagram_Title:
                        ctx.DrawRectangle(Title_DiagramBackground, null, new Rect(Left_Width + Title_DiagramLeft, 0, Title_DiagramWidth, h));
                        break;
                    case TextLineBaseInfo.Types.Network_Title:
                        if (Info.Network == null) break;
                        // Masked networks get their own title background.
                        Brush background = Info.Network.IsMasked ? Title_NetworkBackground_Masked : Title_NetworkBackground;
                        ctx.DrawRectangle(background, Title_BorderPen, new Rect(Left_Width + Title_NetworkLeft, 0, Title_NetworkWidth, h));
                        // The left rail lights up under the mouse; its box shows "+" for a
                        // collapsed network and "-" for an expanded one.
                        if (parent.IsMouseOver)
                            ctx.DrawRectangle(ExpandBrush_Leftside_MouseIn, null, new Rect(0, 0, Left_RectWidth, h));
                        // The box is drawn only on block 0, so a title with several text lines
                        // shows one box.
                        if (Info.Block == 0)
                        {
                            Rect box = new Rect(Expand_Left, Expand_Top, Expand_Width, Expand_Width);
                            ctx.DrawRectangle(Info.Network.IsExpand ? null : ExpandBrush_Collapsed, ExpandPen_MouseOut, box);
                            // The box's center sets the bar positions; Expand_InnerMargin keeps
                            // the bars inside its border.
                            double cy = box.Top + box.Height / 2, cx = box.Left + box.Width / 2;
                            ctx.DrawLine(ExpandPen_MouseOut, new Point(box.Left + Expand_InnerMargin, cy), new Point(box.Right - Expand_InnerMargin, cy));
                            if (!Info.Network.IsExpand)
                                ctx.DrawLine(ExpandPen_MouseOut, new Point(cx, box.Top + Expand_InnerMargin), new Point(cx, box.Bottom - Expand_InnerMargin));
                        }
                        break;
                    case TextLineBaseInfo.Types.Unit:
                    case TextLineBaseInfo.Types.Comment:
                    case TextLineBaseInfo.Types.CommentSp:
                    case TextLineBaseInfo.Types.NewLine:
                        // Both side rails run the full line height, so stacked lines join into
                        // continuous rails.
                        ctx.DrawLine(Line_Side, new Point(Left_Width, 0), new Point(Left_Width, h));
                        ctx.DrawLine(Line_Side, new Point(right, 0), new Point(right, h));
                        if (Info.Type == TextLineBaseInfo.Types.Unit)
                        {
                            bool masked = Info.Network != null && Info.Network.IsMasked;
                            // The output cell starts at the last column: with a capacity of 10,
                            // that is Left_Width + 9 × Unit_Width.
                            double ox = Left_Width + Unit_Width * (GlobalSetting.LadderXCapacity - 1);
                            ctx.DrawRectangle(masked ? UnitOut_Brush_Mask : UnitOut_Brush, null, new Rect(ox, 0, UnitOut_Width, h));
                        }
                        // Only the block's last text line is underlined; with BlockSize 3, that is
                        // block 2. The line is drawn at h − 0.5, just inside the bottom edge.
                        if (Info.Block >= Info.BlockSize - 1)
                            ctx.DrawLine(Line_Underline, new Point(Left_Width, h - 0.5), new Point(right, h - 0.5));
                        break;
                }
            }
        }
    }
}
