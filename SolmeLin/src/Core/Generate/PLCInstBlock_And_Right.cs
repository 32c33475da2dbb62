using System;
using System.Collections.Generic;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：串联（右） — the instruction at End with nothing on its left in the block: a load
    /// (LD) on its own, or the first AND after an output or a fork, in series with the incoming
    /// result. With a left block it is an And.
    /// </summary>
    public class PLCInstBlock_And_Right : PLCInstBlock_Union
    {
        public PLCInstBlock_And_Right(InstructionNetworkModel _parent, PLCInstBlock _left, int _end)
            : base(_parent, _left != null ? _left.Start : _end, _end, _left)
        {
            if (left != null) return;
            iscomplete = true;
            isvalid = true;
        }

        public override Types Type
        {
            get { return Types.And_Right; }
        }

        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            if (left != null) return base.ToNormalExpr_Right(leftexpr);
            PLCInstFormat format;
            // A load starts a result of its own.
            if (PLCOriginInst.FormatOfNames.TryGetValue(Parent.Insts[End][0], out format) && format.Action == PLCOriginInst.Actions.LD)
                return ToNormalExpr();
            PLCStringBuilder result = new PLCStringBuilder(leftexpr);
            result.Append(ToNormalExpr(), PLCStringBuilder.Operations.And);
            return result;
        }

        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            return left != null ? base.ToOutputExprs() : new List<PLCOutputExpr>();
        }

        public override IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            return left != null ? base.ToOutputExpr_Right(leftexpr) : new List<PLCOutputExpr>();
        }

        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            int x = _left, y = _top;
            if (left != null) _Invoke_Link(left, network, _top, _left, out x, out y);
            _PlaceUnit(network, End, x, y);
            width = x - _left + 1;
            height = Math.Max(left?.Height ?? 0, y - _top + 1);
            rightheight = linkheight = y - _top;
        }
    }
}
