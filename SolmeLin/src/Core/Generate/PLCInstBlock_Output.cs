using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：输出 — outputs in a row (from first to End) driven by the result of the block on
    /// their left (chain; after a fork none, the incoming result). A block in series after it
    /// goes on from the same result, on the row under the outputs.
    /// </summary>
    public class PLCInstBlock_Output : PLCInstBlock
    {
        private PLCInstBlock chain;
        private int first;

        public PLCInstBlock_Output(InstructionNetworkModel _parent, PLCInstBlock _chain, int _first, int _end)
            : base(_parent, _chain != null ? _chain.Start : _first, _end)
        {
            chain = _chain;
            first = _first;
            iscomplete = chain == null || chain.IsComplete;
            isvalid = iscomplete && (chain == null || chain.IsValid);
        }

        public override Types Type
        {
            get { return Types.Output; }
        }

        public PLCInstBlock Chain
        {
            get { return chain; }
        }

        public override void Dispose()
        {
            chain?.Dispose();
            chain = null;
            base.Dispose();
        }

        public override PLCStringBuilder ToNormalExpr()
        {
            return chain != null ? chain.ToNormalExpr() : new PLCStringBuilder(string.Empty, Start);
        }

        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            return chain != null ? chain.ToNormalExpr_Right(leftexpr) : new PLCStringBuilder(leftexpr);
        }

        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            List<PLCOutputExpr> result = chain != null ? chain.ToOutputExprs().ToList() : new List<PLCOutputExpr>();
            result.Add(new PLCOutputExpr(this, ToNormalExpr()));
            return result;
        }

        public override IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            List<PLCOutputExpr> result = chain != null ? chain.ToOutputExpr_Right(leftexpr).ToList() : new List<PLCOutputExpr>();
            result.Add(new PLCOutputExpr(this, ToNormalExpr_Right(leftexpr)));
            return result;
        }

        /// <summary>
        /// The outputs stand one under another in the last column, the first drawn to from the
        /// chain.
        /// </summary>
        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            int x = _left, y = _top;
            if (chain != null) _Invoke_Link(chain, network, _top, _left, out x, out y);
            int last = network.Width - 1;
            _HLine(network, x, last - 1, y);
            for (int id = first; id <= End; id++)
                _PlaceUnit(network, id, last, y + id - first);
            _VLine(network, last - 1, y, y + End - first);
            width = x - _left;
            linkheight = y - _top;
            rightheight = linkheight + End - first + 1;
            height = Math.Max(chain?.Height ?? 0, rightheight);
        }
    }
}
