namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An SFC unit: type, cell and size, and dwReserved (the lp of the unit's extend, branch or
    /// merge header; the state or jump number in files before 2.3.2).
    /// </summary>
    public class SFCUnitHeader : BaseFileHeader
    {
        public SFCUnitHeader() : this(16)
        {
        }

        protected SFCUnitHeader(int _fixedsize) : base(_fixedsize, false)
        {
        }

        public byte bType { get { return GetByte(2); } set { SetByte(2, value); } }
        public short wX { get { return GetInt16(4); } set { SetInt16(4, value); } }
        public short wY { get { return GetInt16(6); } set { SetInt16(6, value); } }
        public short wWidth { get { return GetInt16(8); } set { SetInt16(8, value); } }
        public short wHeight { get { return GetInt16(10); } set { SetInt16(10, value); } }
        public int dwReserved { get { return GetInt32(12); } set { SetInt32(12, value); } }
    }
}
