using System.Linq;
using System.Windows;
using System.Windows.Media;
using SolmeLin.Core.Models;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Draws the operands of the unit in one column of a row: above and below its symbol, or the
    /// whole instruction in the output box. While simulating or monitoring a contact, its symbol is
    /// filled by the value: ON, OFF, unknown or error.
    /// </summary>
    public class TextLinePropertyDrawer : TextLineBaseDrawer
    {
        private int column;

        public TextLinePropertyDrawer(TextLineBaseView _parent, int _column) : base(_parent)
        {
            column = _column;
        }

        public int Column { get { return column; } }

        /// <summary>
        /// The block of operand k, counted from the centre line: the first above, the second
        /// below, then further out.
        /// </summary>
        private static int OperandOffset(int k)
        {
            return k % 2 == 0 ? -(k / 2 + 1) : k / 2 + 1;
        }

        public override void Update()
        {
            using (DrawingContext ctx = RenderOpen())
            {
                if (Info == null || Info.Type != TextLineBaseInfo.Types.Unit || Info.IFUnit == null) return;
                ILadderNetworkModel ntwk = Info.Network;
                if (ntwk == null || ntwk.IsDisposed || column >= GlobalSetting.LadderXCapacity) return;
                TextLineLineInfo line = Info.IFUnit;
                ILadderUnitModel model = ntwk.GetChild(GlobalSetting.LadderXCapacity * (Info.RowEx + 1) + column, Info.Row);
                if (model == null || model.Shape == LadderUnitShapes.UNIT_EXTEND) return;
                double left = Left_Width + column * Unit_Width;
                if (model.Shape == LadderUnitShapes.OUTPUT_RECT && line.FTOutput != null)
                {
                    ctx.DrawText(line.FTOutput, new Point(left + UnitOut_MarginLeft, MoveTo(line, 0, Unit_MarginUp + UnitOut_MarginUp)));
                    return;
                }
                if (model.Shape == LadderUnitShapes.IN && (model.LadderMode == LadderModes.Simulating || model.LadderMode == LadderModes.Monitoring))
                {
                    string value = model.Children.FirstOrDefault()?.Store?.ShowValue;
                    Brush center = Unit_CenterBrush_Error;
                    if (string.IsNullOrEmpty(value)) center = Unit_CenterBrush_Unknown;
                    else if (BIT_1_SHOWS.Contains(value.ToUpper())) center = Unit_CenterBrush_ON;
                    else if (BIT_0_SHOWS.Contains(value.ToUpper())) center = Unit_CenterBrush_OFF;
                    double cy = MoveTo(line, line.CenterBlock);
                    if (center != null)
                        ctx.DrawRectangle(center, null, new Rect(left + Unit_CenterMargin, cy, Unit_CenterWidth, Unit_ValueHeight));
                    // A closed contact passes power: its wire is drawn heavy.
                    if (center == Unit_CenterBrush_ON)
                        ctx.DrawLine(Line_Heavy, new Point(left, cy + Unit_ValueHeight / 2), new Point(left + Unit_Width, cy + Unit_ValueHeight / 2));
                }
                int count = model.Children.Count();
                for (int k = 0; k < count; k++)
                {
                    int block = line.CenterBlock + OperandOffset(k);
                    if (block < 0 || block >= line.BlockSize) continue;
                    using (TextLineFormattedText text = new TextLineFormattedText(model, k, TextLineFormattedText.Types.Unit_Value))
                    {
                        text.MaxTextWidth = Unit_Width;
                        text.MaxLineCount = 1;
                        if (!model.IsUsed) text.SetForegroundBrush(Unit_TextBrush_Mask);
                        ctx.DrawText(text, new Point(left + (Unit_Width - text.Width) / 2, MoveTo(line, block)));
                    }
                }
            }
        }
    }
}
