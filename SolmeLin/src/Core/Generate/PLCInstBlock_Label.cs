using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：标签 — a label instruction (LBL, FOR, NEXT, STL, STLE) on a row of its own,
    /// drawn from the rail to the last column.
    /// </summary>
    public class PLCInstBlock_Label : PLCInstBlock
    {
        public PLCInstBlock_Label(InstructionNetworkModel _parent, int _id)
            : base(_parent, _id, _id)
        {
            iscomplete = true;
            isvalid = true;
        }

        public override Types Type
        {
            get { return Types.Label; }
        }

        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            int last = network.Width - 1;
            _HLine(network, _left, last - 1, _top);
            _PlaceUnit(network, Start, last, _top);
            width = last + 1 - _left;
        }
    }
}
