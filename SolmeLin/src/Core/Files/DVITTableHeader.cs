namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A DVIT unit's entry in its table: position, the two types and the two addresses (20 bytes).
    /// </summary>
    public class DVITTableHeader : BaseFileHeader
    {
        public DVITTableHeader() : base(20, false)
        {
        }

        public ushort wNetworkID { get { return GetUInt16(2); } set { SetUInt16(2, value); } }
        public ushort wX { get { return GetUInt16(4); } set { SetUInt16(4, value); } }
        public ushort wY { get { return GetUInt16(6); } set { SetUInt16(6, value); } }
        public ushort wITType { get { return GetUInt16(8); } set { SetUInt16(8, value); } }
        public ushort wENType { get { return GetUInt16(10); } set { SetUInt16(10, value); } }
        public uint dwITAddr { get { return GetUInt32(12); } set { SetUInt32(12, value); } }
        public uint dwENAddr { get { return GetUInt32(16); } set { SetUInt32(16, value); } }
    }
}
