/*
 * Builds an OR block that may have no left block. With a left block it acts as an Or: the left
 * block is drawn, and the unit goes on the row under it, joined on both sides. Without one, the
 * unit is ORed with the incoming result passed to ToNormalExpr_Right, gives no output expressions,
 * and is drawn alone at the block's top-left cell.
 */
using System;
using System.Collections.Generic;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：并联（右） — the first OR after an output or a fork, in parallel with the
    /// incoming result; no ladder draws it, so the parser marks it an error. With a left block
    /// it is an Or.
    /// </summary>
    public class PLCInstBlock_Or_Right : PLCInstBlock_Union
    {
        public PLCInstBlock_Or_Right(InstructionNetworkModel _parent, PLCInstBlock _left, int _end)
            : base(_parent, _left != null ? _left.Start : _end, _end, _left)
        {
            // With a left block the constructor stops here; otherwise the lone instruction is
            // marked complete and valid.
            if (left != null) return;
            iscomplete = true;
            isvalid = true;
        }

        public override Types Type
        {
            get { return Types.Or_Right; }
        }

        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            if (left != null) return base.ToNormalExpr_Right(leftexpr);
            PLCStringBuilder result = new PLCStringBuilder(leftexpr);
            // The incoming result comes first and this unit's expression is joined to it with Or.
            result.Append(ToNormalExpr(), PLCStringBuilder.Operations.Or);
            return result;
        }

        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            // With no left block there is no result to drive an output, so the list is empty.
            return left != null ? base.ToOutputExprs() : new List<PLCOutputExpr>();
        }

        public override IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            return left != null ? base.ToOutputExpr_Right(leftexpr) : new List<PLCOutputExpr>();
        }

        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            if (left == null)
            {
                // A lone unit needs no parallel lines.
                _PlaceUnit(network, End, _left, _top);
                return;
            }
            _Invoke_Translate(left, network, _top, _left);
            // The unit goes under the left block; with a left block 2 rows high, it lands on row
            // _top + 2 and the block becomes 3 rows high.
            _Parallel(network, _top, _left, left.Height, left.Width, 1);
            _PlaceUnit(network, End, _left, _top + left.Height);
            height = left.Height + 1;
        }
    }
}
