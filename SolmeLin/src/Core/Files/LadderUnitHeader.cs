namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A ladder unit: its type and cell, then one 4-byte slot per operand string, then, for units
    /// with data of their own, one slot holding the lp of their extra header. Fixed part 6 bytes,
    /// so a unit with n slots is allocated with size 6 + 4n.
    /// </summary>
    public class LadderUnitHeader : BaseFileHeader
    {
        public LadderUnitHeader() : base(6, true)
        {
        }

        public ushort wType { get { return GetUInt16(2); } set { SetUInt16(2, value); } }
        public byte bX { get { return GetByte(4); } set { SetByte(4, value); } }
        public byte bY { get { return GetByte(5); } set { SetByte(5, value); } }

        public int[] lpArgs { get { return Slots; } }
    }
}
