using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A node of a parsed SFC condition: an operand leaf (Atomics), a prefix node with one child, or
    /// an infix node whose Opers stand between its Children and are read left to right (a chain of
    /// comparisons holds pairwise, A &lt; B &lt; C meaning A &lt; B and B &lt; C). A node without
    /// an operator (a bracket) passes its only child on.
    /// </summary>
    public class SFCExprTree : ISFCExprTree
    {
        private static readonly Regex[] intconsts = { ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex };
        private static readonly Regex[] floatconsts = { ValueModel.VerifyFloatKValueRegex, ValueModel.QuickFloatKValueRegex };
        private static readonly Regex[] bits = { ValueModel.VerifyBitRegex1, ValueModel.WordBitRegex };
        private static readonly Regex[] words = { ValueModel.VerifyWordRegex1, ValueModel.VerifyWordRegex7, ValueModel.BitWordRegex };
        private static readonly Regex[] dwords = { ValueModel.DoubleWordRegex, ValueModel.BitDoubleWordRegex };
        private static readonly Regex[] floats = { ValueModel.VerifyFloatRegex };

        private SFCExpression expr;
        private SFCExprTree parent;
        private int index;
        private bool hascurve;
        private bool endcurve;
        private SFCExprState state;
        private SFCExprOperLocation oploc;
        private SFCExprOper oper;
        private List<SFCExprOper> opers;
        private List<SFCExprTree> children;
        private string atomics;
        private ValueModel value;
        private ValueModel.Types returntype;
        // An integer constant, or a part made of them only, takes the type of what it meets.
        private bool anytype;
        // The last input of an edge (MEP/MEF) node.
        private bool lastinput;

        public SFCExprTree(SFCExpression _expr, SFCExprTree _parent, int _index, bool _hascurve)
        {
            expr = _expr;
            parent = _parent;
            index = _index;
            hascurve = _hascurve;
            opers = new List<SFCExprOper>();
            children = new List<SFCExprTree>();
        }

        #region Properties

        public SFCExpression Expr { get { return expr; } }

        public SFCExprTree Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Position in the text where the node begins.
        /// </summary>
        public int Index { get { return index; } }

        public bool HasCurve
        {
            get { return hascurve; }
            set { hascurve = value; }
        }

        public bool EndCurve
        {
            get { return endcurve; }
            set { endcurve = value; }
        }

        public SFCExprState State
        {
            get { return state; }
            set { state = value; }
        }

        public SFCExprOperLocation OpLoc
        {
            get { return oploc; }
            set { oploc = value; }
        }

        public SFCExprOper Operator
        {
            get { return oper; }
            set { oper = value; }
        }

        public List<SFCExprOper> Opers { get { return opers; } }

        public List<SFCExprTree> Children { get { return children; } }

        /// <summary>
        /// The operand text of a leaf.
        /// </summary>
        public string Atomics
        {
            get { return atomics; }
            set { atomics = value; }
        }

        /// <summary>
        /// The live operand a leaf is bound to; null for constants and before binding.
        /// </summary>
        public ValueModel Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Set by CheckValueType; NULL when it cannot be told.
        /// </summary>
        public ValueModel.Types ReturnType { get { return returntype; } }

        #endregion

        public bool IsAtomics()
        {
            return atomics != null && children.Count == 0;
        }

        public bool IsConst()
        {
            return IsAtomics() && (Matches(intconsts, atomics) || Matches(floatconsts, atomics));
        }

        /// <summary>
        /// Links every node of the finished tree to its parent again; the parser moves nodes
        /// between levels.
        /// </summary>
        public void UpdateRoute()
        {
            foreach (SFCExprTree child in children)
            {
                child.parent = this;
                child.UpdateRoute();
            }
        }

        /// <summary>
        /// Works out ReturnType from the leaves up and adds an error for an operand it cannot read
        /// and for operands of the wrong type.
        /// </summary>
        public void CheckValueType(List<SFCExprError> errors)
        {
            foreach (SFCExprTree child in children)
                child.CheckValueType(errors);
            anytype = false;
            returntype = ValueModel.Types.NULL;
            if (IsAtomics())
            {
                returntype = TypeOfAtomics();
                anytype = Matches(intconsts, atomics);
                if (returntype == ValueModel.Types.NULL)
                    errors.Add(new SFCExprError(string.Format("无法识别的操作数“{0}”。", atomics), index, atomics.Length));
                return;
            }
            if (children.Count == 0 || children.Any(c => c.returntype == ValueModel.Types.NULL))
                return;
            if (oploc == SFCExprOperLocation.PREFIX)
            {
                SFCExprTree child = children[0];
                switch (oper)
                {
                    case SFCExprOper.NOT:
                    case SFCExprOper.MEP:
                    case SFCExprOper.MEF:
                        if (child.returntype != ValueModel.Types.BOOL)
                            errors.Add(new SFCExprError("逻辑运算需要布尔值。", index, 0));
                        else
                            returntype = ValueModel.Types.BOOL;
                        return;
                    case SFCExprOper.SUB:
                        if (child.returntype == ValueModel.Types.BOOL)
                        {
                            errors.Add(new SFCExprError("算术运算需要数值。", index, 0));
                            return;
                        }
                        break;
                }
                returntype = child.returntype;
                anytype = child.anytype;
                return;
            }
            if (opers.Count == 0)
            {
                returntype = children[0].returntype;
                anytype = children[0].anytype;
                return;
            }
            if (IsLogic(opers[0]))
            {
                if (children.Any(c => c.returntype != ValueModel.Types.BOOL))
                    errors.Add(new SFCExprError("逻辑运算需要布尔值。", index, 0));
                else
                    returntype = ValueModel.Types.BOOL;
                return;
            }
            ValueModel.Types type = ValueModel.Types.NULL;
            foreach (SFCExprTree child in children)
            {
                if (child.returntype == ValueModel.Types.BOOL)
                {
                    errors.Add(new SFCExprError("算术运算需要数值。", child.index, 0));
                    return;
                }
                if (child.anytype) continue;
                if (type != ValueModel.Types.NULL && type != child.returntype)
                {
                    errors.Add(new SFCExprError("运算两边的类型不相符。", index, 0));
                    return;
                }
                type = child.returntype;
            }
            bool allconst = type == ValueModel.Types.NULL;
            if (allconst)
                type = ValueModel.Types.WORD;
            else
                foreach (SFCExprTree child in children)
                    child.Adopt(type);
            if (IsCompare(opers[0]))
            {
                returntype = ValueModel.Types.BOOL;
            }
            else
            {
                returntype = type;
                anytype = allconst;
            }
        }

        /// <summary>
        /// Gives a part made of integer constants only the type it is combined with.
        /// </summary>
        private void Adopt(ValueModel.Types type)
        {
            if (!anytype) return;
            returntype = type;
            anytype = false;
            foreach (SFCExprTree child in children)
                child.Adopt(type);
        }

        /// <summary>
        /// A bit device is BOOL, a word register WORD; a leading D reads a register as DWORD and a
        /// leading F as FLOAT, as SFCExpression binds them. NULL when the text is no operand.
        /// </summary>
        private ValueModel.Types TypeOfAtomics()
        {
            if (Matches(intconsts, atomics)) return ValueModel.Types.WORD;
            if (Matches(floatconsts, atomics)) return ValueModel.Types.FLOAT;
            if (Matches(bits, atomics)) return ValueModel.Types.BOOL;
            if (Matches(words, atomics)) return ValueModel.Types.WORD;
            if (ValueModel.BitDoubleWordRegex.IsMatch(atomics)) return ValueModel.Types.DWORD;
            if (atomics.Length > 1 && atomics[0] == 'D' && Matches(dwords, atomics.Substring(1))) return ValueModel.Types.DWORD;
            if (atomics.Length > 1 && atomics[0] == 'F' && Matches(floats, atomics.Substring(1))) return ValueModel.Types.FLOAT;
            return ValueModel.Types.NULL;
        }

        private static bool Matches(Regex[] regexs, string text)
        {
            return regexs.Any(r => r.IsMatch(text));
        }

        private static bool IsLogic(SFCExprOper op)
        {
            return op == SFCExprOper.AND || op == SFCExprOper.OR || op == SFCExprOper.XOR;
        }

        private static bool IsCompare(SFCExprOper op)
        {
            return op >= SFCExprOper.SMALL && op <= SFCExprOper.NOT_EQUAL;
        }

        #region Evaluation

        /// <summary>
        /// The present value (bool for BOOL, short for WORD, int for DWORD, float for FLOAT), read
        /// from the bound operands; null while an operand has no value or on a division by zero.
        /// </summary>
        public object GetValue()
        {
            if (IsAtomics())
            {
                if (IsConst())
                    return Typed(ConstOf(atomics), returntype);
                return value?.Store != null ? Typed(value.Store.Value, returntype) : null;
            }
            object[] args = children.Select(c => c.GetValue()).ToArray();
            if (args.Length == 0 || args.Any(a => a == null)) return null;
            if (oploc == SFCExprOperLocation.PREFIX)
            {
                switch (oper)
                {
                    case SFCExprOper.NOT:
                        return !Convert.ToBoolean(args[0]);
                    case SFCExprOper.MEP:
                    case SFCExprOper.MEF:
                        bool input = Convert.ToBoolean(args[0]);
                        bool edge = oper == SFCExprOper.MEP ? input && !lastinput : !input && lastinput;
                        lastinput = input;
                        return edge;
                    case SFCExprOper.SUB:
                        return Typed(-Convert.ToDouble(args[0]), returntype);
                    default:
                        return args[0];
                }
            }
            object result = args[0];
            for (int i = 1; i < args.Length && result != null; i++)
            {
                SFCExprOper op = opers[Math.Min(i - 1, opers.Count - 1)];
                if (IsCompare(op))
                    result = (i == 1 || (bool)result) && Compare(op, args[i - 1], args[i]);
                else
                    result = Apply(op, result, args[i]);
            }
            return result;
        }

        private object Apply(SFCExprOper op, object a, object b)
        {
            switch (op)
            {
                case SFCExprOper.AND: return Convert.ToBoolean(a) && Convert.ToBoolean(b);
                case SFCExprOper.OR: return Convert.ToBoolean(a) || Convert.ToBoolean(b);
                case SFCExprOper.XOR: return Convert.ToBoolean(a) ^ Convert.ToBoolean(b);
            }
            if (returntype == ValueModel.Types.FLOAT)
            {
                double x = Convert.ToDouble(a), y = Convert.ToDouble(b);
                switch (op)
                {
                    case SFCExprOper.ADD: return Typed(x + y, returntype);
                    case SFCExprOper.SUB: return Typed(x - y, returntype);
                    case SFCExprOper.MUL: return Typed(x * y, returntype);
                    default: return Typed(x / y, returntype);
                }
            }
            long l = Convert.ToInt64(a), r = Convert.ToInt64(b);
            switch (op)
            {
                case SFCExprOper.ADD: return Typed(l + r, returntype);
                case SFCExprOper.SUB: return Typed(l - r, returntype);
                case SFCExprOper.MUL: return Typed(l * r, returntype);
                default: return r == 0 ? null : Typed(l / r, returntype);
            }
        }

        private static bool Compare(SFCExprOper op, object a, object b)
        {
            int c = Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            switch (op)
            {
                case SFCExprOper.SMALL: return c < 0;
                case SFCExprOper.GREATER: return c > 0;
                case SFCExprOper.EQUAL: return c == 0;
                case SFCExprOper.GREATER_EQUAL: return c >= 0;
                case SFCExprOper.SMALL_EQUAL: return c <= 0;
                default: return c != 0;
            }
        }

        private static double ConstOf(string text)
        {
            if (text[0] == 'H' || text[0] == 'h')
                return long.Parse(text.Substring(1), NumberStyles.HexNumber);
            return double.Parse(text.TrimStart('K', 'k'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A number as the value of the type, integers wrapping like the registers do.
        /// </summary>
        private static object Typed(object v, ValueModel.Types type)
        {
            switch (type)
            {
                case ValueModel.Types.BOOL: return Convert.ToDouble(v) != 0;
                case ValueModel.Types.FLOAT: return Convert.ToSingle(v);
                case ValueModel.Types.DWORD: return unchecked((int)Convert.ToInt64(Math.Truncate(Convert.ToDouble(v))));
                default: return unchecked((short)Convert.ToInt64(Math.Truncate(Convert.ToDouble(v))));
            }
        }

        #endregion

        /// <summary>
        /// The persistent slots the generated code needs: one for the last input of each edge
        /// (MEP/MEF) node.
        /// </summary>
        public int GetGlobalTotal()
        {
            int total = oper == SFCExprOper.MEP || oper == SFCExprOper.MEF ? 1 : 0;
            foreach (SFCExprTree child in children)
                total += child.GetGlobalTotal();
            return total;
        }
    }
}
