using System;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：串联 — the instruction at End (AND) in series after the left block.
    /// </summary>
    public class PLCInstBlock_And : PLCInstBlock_Union
    {
        public PLCInstBlock_And(InstructionNetworkModel _parent, PLCInstBlock _left, int _end)
            : base(_parent, _left != null ? _left.Start : _end, _end, _left)
        {
        }

        public override Types Type
        {
            get { return Types.And; }
        }

        /// <summary>
        /// The unit goes on the cell the left block leads to.
        /// </summary>
        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            int x, y;
            _Invoke_Link(left, network, _top, _left, out x, out y);
            _PlaceUnit(network, End, x, y);
            width = left.Width + 1;
            height = Math.Max(left.Height, left.RightHeight + 1);
            rightheight = linkheight = left.RightHeight;
        }
    }
}
