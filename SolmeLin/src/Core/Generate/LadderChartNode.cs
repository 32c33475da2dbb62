/*
 * Turns one ladder unit into the text of its term in a network's logic expression, and carries an
 * ID that stays -1 until a caller sets it. Expr reads the texts of the unit's first two children
 * and picks the form by the unit's type.
 */
using System.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// A unit as a term of a network's logic expression.
    /// </summary>
    public class LadderChartNode
    {
        private LadderUnitModel unit;
        private int id;

        public LadderChartNode(LadderUnitModel _unit)
        {
            unit = _unit;
            id = -1;
        }

        public LadderUnitModel Unit { get { return unit; } }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The term's text: the operand for a contact, "!X0" for an inverse one, "↑X0"/"↓X0" on
        /// an edge, "D0==D1" for a compare, and "NAME(args)" for other instructions.
        /// </summary>
        public string Expr
        {
            get
            {
                // A missing operand reads as an empty string, so a childless LDI unit gives just
                // "!" rather than failing.
                string a0 = unit.Children.Count > 0 ? unit.Children[0].Text : string.Empty;
                string a1 = unit.Children.Count > 1 ? unit.Children[1].Text : string.Empty;
                switch (unit.Type)
                {
                    case LadderUnitModel.Types.LD:
                    case LadderUnitModel.Types.LDIM: return a0;
                    case LadderUnitModel.Types.LDI:
                    case LadderUnitModel.Types.LDIIM: return "!" + a0;
                    case LadderUnitModel.Types.LDP:
                    case LadderUnitModel.Types.LDPB: return "↑" + a0;
                    case LadderUnitModel.Types.LDF:
                    case LadderUnitModel.Types.LDFB: return "↓" + a0;
                    case LadderUnitModel.Types.MEP: return "↑";
                    case LadderUnitModel.Types.MEF: return "↓";
                    case LadderUnitModel.Types.INV: return "!";
                }
                if (unit.Type >= LadderUnitModel.Types.LDWEQ && unit.Type <= LadderUnitModel.Types.LDFG)
                {
                    string[] ops = { "==", "!=", "<=", ">=", "<", ">" };
                    // The type's offset from LDWEQ, taken mod 6, picks the operator, so a type
                    // seven past LDWEQ gives 7 % 6 = 1, "!=".
                    return a0 + ops[(unit.Type - LadderUnitModel.Types.LDWEQ) % 6] + a1;
                }
                // All children are joined, not only the first two, and a unit without children
                // gives "NAME()".
                return string.Format("{0}({1})", unit.InstName, string.Join(",", unit.Children.Select(c => c.Text)));
            }
        }
    }
}
