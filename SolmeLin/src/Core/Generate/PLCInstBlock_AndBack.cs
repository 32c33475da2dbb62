using System;
using System.Collections.Generic;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：块串联 — ANDB: the right block in series after the left one. After an output or a
    /// fork the left block may be missing: the right block follows the incoming result.
    /// </summary>
    public class PLCInstBlock_AndBack : PLCInstBlock_Double
    {
        public PLCInstBlock_AndBack(InstructionNetworkModel _parent, PLCInstBlock _left, PLCInstBlock _right, int _end)
            : base(_parent, _left != null ? _left.Start : _right.Start, _end, _left, _right)
        {
            if (left != null) return;
            iscomplete = right.IsComplete;
            isvalid = iscomplete && right.IsValid;
        }

        public override Types Type
        {
            get { return Types.AndBack; }
        }

        public override PLCStringBuilder ToNormalExpr()
        {
            return left != null ? base.ToNormalExpr() : right.ToNormalExpr();
        }

        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            if (left != null) return base.ToNormalExpr_Right(leftexpr);
            PLCStringBuilder result = new PLCStringBuilder(leftexpr);
            result.Append(right.ToNormalExpr(), PLCStringBuilder.Operations.And);
            return result;
        }

        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            return left != null ? base.ToOutputExprs() : right.ToOutputExprs();
        }

        public override IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            return left != null ? base.ToOutputExpr_Right(leftexpr) : right.ToOutputExprs();
        }

        /// <summary>
        /// The right block starts on the cell the left block leads to.
        /// </summary>
        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            int x = _left, y = _top;
            if (left != null) _Invoke_Link(left, network, _top, _left, out x, out y);
            _Invoke_Translate(right, network, y, x);
            width = x - _left + right.Width;
            height = Math.Max(left?.Height ?? 0, y - _top + right.Height);
            rightheight = linkheight = y - _top + right.RightHeight;
        }
    }
}
