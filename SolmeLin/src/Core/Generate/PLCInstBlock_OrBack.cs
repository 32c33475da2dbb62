/*
 * Lays out an ORB by drawing the left block at the top-left and the right block directly beneath
 * it, from row top plus the left block's height. _Parallel then extends the narrower first row to
 * the wider width and links both sides. The height is the sum of the two heights.
 */
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：块并联 — ORB: the right block in parallel under the left one.
    /// </summary>
    public class PLCInstBlock_OrBack : PLCInstBlock_Double
    {
        public PLCInstBlock_OrBack(InstructionNetworkModel _parent, PLCInstBlock _left, PLCInstBlock _right, int _end)
            : base(_parent, _left.Start, _end, _left, _right)
        {
        }

        public override Types Type
        {
            get { return Types.OrBack; }
        }

        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            _Invoke_Translate(left, network, _top, _left);
            _Invoke_Translate(right, network, _top + left.Height, _left);
            _Parallel(network, _top, _left, left.Height, left.Width, right.Width);
            height = left.Height + right.Height;
        }
    }
}
