namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An HSCS unit's own data, reached through the lpArgs slot after its operands: the modes, the
    /// cycle (string slot 0) and the run of HSCSItemHeader at lpItems.
    /// </summary>
    public class HSCSHeader : BaseFileHeader
    {
        private static readonly int[] strings = { 4 };

        public HSCSHeader() : base(16, false)
        {
            SetNone(4, 12);
        }

        public byte bInvokeMode { get { return GetByte(2); } set { SetByte(2, value); } }
        public byte bCounterMode { get { return GetByte(3); } set { SetByte(3, value); } }
        public int spCycle { get { return GetInt32(4); } set { SetInt32(4, value); } }
        public int dwItemCount { get { return GetInt32(8); } set { SetInt32(8, value); } }
        public int lpItems { get { return GetInt32(12); } set { SetInt32(12, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
