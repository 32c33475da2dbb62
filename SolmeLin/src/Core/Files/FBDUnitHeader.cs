namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An FBD unit: position, size, type and label count, then 4-byte slots (label strings, label
    /// Y bytes four to a slot, and for a special core the lp of its LadderUnitHeader in the last
    /// slot). Fixed part 12 bytes; FBDUnitModel.GetHeaderSize gives the full size.
    /// </summary>
    public class FBDUnitHeader : BaseFileHeader
    {
        public FBDUnitHeader() : base(12, true)
        {
        }

        public ushort wX { get { return GetUInt16(2); } set { SetUInt16(2, value); } }
        public ushort wY { get { return GetUInt16(4); } set { SetUInt16(4, value); } }
        public byte bWidth { get { return GetByte(6); } set { SetByte(6, value); } }
        public byte bHeight { get { return GetByte(7); } set { SetByte(7, value); } }
        public ushort wUnitType { get { return GetUInt16(8); } set { SetUInt16(8, value); } }
        public byte bChildrenCount { get { return GetByte(10); } set { SetByte(10, value); } }

        public int[] lpArgs { get { return Slots; } }
    }
}
