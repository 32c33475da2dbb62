namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An HSCS unit's entry in the call table: position, then slots holding, for each item that
    /// calls a routine, its argument count followed by that many register strings. Fixed part 10.
    /// </summary>
    public class HSCSTableHeader : BaseFileHeader
    {
        public HSCSTableHeader() : base(10, true)
        {
        }

        public int dwNetworkID { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public ushort wX { get { return GetUInt16(6); } set { SetUInt16(6, value); } }
        public ushort wY { get { return GetUInt16(8); } set { SetUInt16(8, value); } }

        public int[] spArgs { get { return Slots; } }
    }
}
