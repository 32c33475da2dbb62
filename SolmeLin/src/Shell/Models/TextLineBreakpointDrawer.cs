/*
 * Draws the breakpoint marks of one unit line onto the drawing opened from its base drawer. For
 * each column it asks the row's network for the child at that place and draws only those children
 * that are breakpoints. It skips any line that is not a unit line, or whose network is missing or
 * disposed.
 */
using System.Windows;
using System.Windows.Media;
using SolmeLin.Core.Models;
using SolmeLin.Core.Simulate;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Marks the units of a row that carry a breakpoint: filled while enabled, highlighted where
    /// the paused simulation stands, outlined while disabled.
    /// </summary>
    public class TextLineBreakpointDrawer : TextLineBaseDrawer
    {
        public TextLineBreakpointDrawer(TextLineBaseView _parent) : base(_parent)
        {
        }

        public override void Update()
        {
            using (DrawingContext ctx = RenderOpen())
            {
                if (Info == null || Info.Type != TextLineBaseInfo.Types.Unit || Info.IFUnit == null) return;
                ILadderNetworkModel ntwk = Info.Network;
                if (ntwk == null || ntwk.IsDisposed) return;
                double y = MoveTo(Info.IFUnit, 0);
                for (int i = 0; i < GlobalSetting.LadderXCapacity; i++)
                {
                    // The X looked up moves one full row of capacity per extension level. For the
                    // main row RowEx is -1, so X is i; with a capacity of 10, extension row 0
                    // looks up X 10 to 19.
                    IBreakpoint brpo = ntwk.GetChild(GlobalSetting.LadderXCapacity * (Info.RowEx + 1) + i, Info.Row) as IBreakpoint;
                    if (brpo == null) continue;
                    // The last column is the output cell, so its mark takes the output width
                    // instead of the unit width.
                    double width = i == GlobalSetting.LadderXCapacity - 1 ? UnitOut_Width : Unit_Width;
                    Rect rect = new Rect(Left_Width + i * Unit_Width, y, width, Unit_Height);
                    if (!brpo.IsEnable)
                        ctx.DrawRectangle(null, Unit_BreakpointPen_Unactive, rect);
                    else
                        ctx.DrawRectangle(brpo.Cursor != null ? Unit_BreakpointBrush_Cursor : Unit_BreakpointBrush, null, rect);
                }
            }
        }
    }
}
