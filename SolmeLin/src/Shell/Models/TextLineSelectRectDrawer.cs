/*
 * On each Update, the line whose diagram view's select rect contains it gets a pen outline and
 * nothing is filled. A rect marking a new network frames the whole unit width. Any other rect
 * frames one cell at its column, and the last column is widened to the output box.
 */
using System.Windows;
using System.Windows.Media;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Outlines the cursor cell of the diagram view on the lines it covers.
    /// </summary>
    public class TextLineSelectRectDrawer : TextLineBaseDrawer
    {
        public TextLineSelectRectDrawer(TextLineBaseView _parent) : base(_parent)
        {
        }

        public override void Update()
        {
            using (DrawingContext ctx = RenderOpen())
            {
                TextLineSelectRect rect = (Info?.Parent as TextLineDiagramViewModel)?.SelectRectInfo?.NewRect;
                if (rect == null || !rect.Contain(Info)) return;
                double h = TextLineBaseView.GetHeight(Info);
                if (rect.IsNewNetwork)
                {
                    ctx.DrawRectangle(null, SelectRect_Pen, new Rect(Left_Width, 0, UnitAll_Width, h));
                    return;
                }
                // X counts across all strips, so the remainder is the column within this line;
                // e.g. with a capacity of 10, X 23 gives column 3.
                int i = rect.X % GlobalSetting.LadderXCapacity;
                // The last column takes the output box's width, as in the select-area drawer.
                double width = i == GlobalSetting.LadderXCapacity - 1 ? UnitOut_Width : Unit_Width;
                ctx.DrawRectangle(null, SelectRect_Pen, new Rect(Left_Width + i * Unit_Width, 0, width, h));
            }
        }
    }
}
