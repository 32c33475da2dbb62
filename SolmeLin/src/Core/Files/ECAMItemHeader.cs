/*
 * Holds the 36-byte data of one ECAM point: X, Y and K floats, a type byte, four flag bytes and
 * the four string offsets DX, DY, DK and DType, all read and written in the byte buffer of
 * BaseFileHeader.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One ECAM point. String slots: 0 DX, 1 DY, 2 DK, 3 DType.
    /// </summary>
    public class ECAMItemHeader : BaseFileHeader
    {
        private static readonly int[] strings = { 20, 24, 28, 32 };

        public ECAMItemHeader() : base(36, false)
        {
            // All four sp fields start at -1, so a point without operand strings reads them back
            // as null from GetString; byte 19 has no property and stays 0.
            SetNone(20, 24, 28, 32);
        }

        public float fX { get { return GetSingle(2); } set { SetSingle(2, value); } }
        public float fY { get { return GetSingle(6); } set { SetSingle(6, value); } }
        public float fK { get { return GetSingle(10); } set { SetSingle(10, value); } }
        public byte bType { get { return GetByte(14); } set { SetByte(14, value); } }
        public byte bIsDX { get { return GetByte(15); } set { SetByte(15, value); } }
        public byte bIsDY { get { return GetByte(16); } set { SetByte(16, value); } }
        public byte bIsDK { get { return GetByte(17); } set { SetByte(17, value); } }
        public byte bIsDType { get { return GetByte(18); } set { SetByte(18, value); } }
        public int spDX { get { return GetInt32(20); } set { SetInt32(20, value); } }
        public int spDY { get { return GetInt32(24); } set { SetInt32(24, value); } }
        public int spDK { get { return GetInt32(28); } set { SetInt32(28, value); } }
        public int spDType { get { return GetInt32(32); } set { SetInt32(32, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
