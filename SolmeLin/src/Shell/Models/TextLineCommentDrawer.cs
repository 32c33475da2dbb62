/*
 * Draws the comment text of one comment line, placed from the line info that the diagram view
 * built for its row. The operand comments sit at the top of the block, and the cell comments sit
 * below them. The line comment goes under the tallest cell comment. Nothing is drawn unless the
 * network is in comment mode.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SolmeLin.Core.Models;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Draws the comments of a row below it: the operand comments (one text for the inputs and one
    /// for the output, or one per cell), then the cell comments and the line comment.
    /// </summary>
    public class TextLineCommentDrawer : TextLineBaseDrawer
    {
        public TextLineCommentDrawer(TextLineBaseView _parent) : base(_parent)
        {
        }

        public override void Update()
        {
            using (DrawingContext ctx = RenderOpen())
            {
                if (Info == null || Info.Type != TextLineBaseInfo.Types.Comment || Info.IFComment == null) return;
                ILadderNetworkModel ntwk = Info.Network;
                if (ntwk == null || ntwk.IsDisposed || !ntwk.IsCommentMode) return;
                TextLineLineInfo line = Info.IFComment;
                double y = MoveTo(line, 0);
                // In optimized or demo mode, each side gets one text: the input text starts 2
                // units inside the left rail. The output text is right-aligned by subtracting its
                // MaxTextWidth from the right edge of the cell area.
                if (GlobalSetting.OptimizeCommentSpace || IsDemoMode)
                {
                    if (line.FTCommentInput != null)
                        ctx.DrawText(line.FTCommentInput, new Point(Left_Width + 2, y));
                    if (line.FTCommentOutput != null)
                        ctx.DrawText(line.FTCommentOutput, new Point(Left_Width + UnitAll_Width - line.FTCommentOutput.MaxTextWidth, y));
                }
                else if (line.Children != null)
                {
                    for (int i = 0; i < line.Children.Count; i++)
                    {
                        TextLineCommentFormattedText text = line.Children[i]?.FTComment;
                        if (text != null) ctx.DrawText(text, new Point(Left_Width + i * Unit_Width + 2, y));
                    }
                }
                // Extension rows stop here, so cell and line comments are drawn only once, under
                // the main row.
                if (line.RowEx != -1) return;
                y = MoveTo(line, line.CommentBlockSize);
                ILadderRowModel row = ntwk.GetRow(line.Row);
                if (row == null) return;
                int height = 0;
                foreach (ILadderUnitComment cmt in row.UnitCmts)
                {
                    if (cmt.FmtText == null) continue;
                    // The column wraps by the capacity, so with a capacity of 10 a comment at X 13
                    // is drawn in column 3.
                    ctx.DrawText(cmt.FmtText, new Point(Left_Width + (cmt.X % GlobalSetting.LadderXCapacity) * Unit_Width, y));
                    // Height tracks the tallest cell comment in text lines; a text of another type
                    // counts as one line.
                    height = System.Math.Max(height, (cmt.FmtText as TextLineCommentFormattedText)?.LineNumber ?? 1);
                }
                if (row.LineCmt?.FmtText != null)
                    ctx.DrawText(row.LineCmt.FmtText, new Point(Left_Width, MoveTo(line, line.CommentBlockSize + height)));
            }
        }
    }
}
