using System;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：并联 — the instruction at End (OR) in parallel under the left block.
    /// </summary>
    public class PLCInstBlock_Or : PLCInstBlock_Union
    {
        public PLCInstBlock_Or(InstructionNetworkModel _parent, PLCInstBlock _left, int _end)
            : base(_parent, _left != null ? _left.Start : _end, _end, _left)
        {
        }

        public override Types Type
        {
            get { return Types.Or; }
        }

        /// <summary>
        /// The unit goes on the row under the left block, joined to it on both sides.
        /// </summary>
        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            _Invoke_Translate(left, network, _top, _left);
            _Parallel(network, _top, _left, left.Height, left.Width, 1);
            _PlaceUnit(network, End, _left, _top + left.Height);
            height = left.Height + 1;
        }
    }
}
