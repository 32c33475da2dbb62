/*
 * Lays out a ZRNR unit's own data in 28 bytes: dwFlag at 2, five single-byte settings at 6 to 10,
 * byte 11 with no field, and four string fields at 12 to 24. ZRNRHeader_2_2_66 passes 30 through
 * the protected constructor and puts bOriginPole at 28, keeping the same string slots.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A ZRNR unit's own data. dwFlag bits: 0 positive limit used, 1 negative limit used, 2 Z
    /// signal used. String slots: 0 origin, 1 positive, 2 negative, 3 zero signal.
    /// </summary>
    public class ZRNRHeader : BaseFileHeader
    {
        private static readonly int[] strings = { 12, 16, 20, 24 };

        public ZRNRHeader() : this(28)
        {
        }

        protected ZRNRHeader(int _fixedsize) : base(_fixedsize, false)
        {
            SetNone(12, 16, 20, 24);
        }

        /// <summary>
        /// For example, a value of 5 sets bits 0 and 2: positive limit and Z signal used, negative
        /// limit not.
        /// </summary>
        public uint dwFlag { get { return GetUInt32(2); } set { SetUInt32(2, value); } }
        public byte bPositivePole { get { return GetByte(6); } set { SetByte(6, value); } }
        public byte bNegativePole { get { return GetByte(7); } set { SetByte(7, value); } }
        public byte bZeroPole { get { return GetByte(8); } set { SetByte(8, value); } }
        public byte bReturnZero { get { return GetByte(9); } set { SetByte(9, value); } }
        public byte bReturnZeroDirection { get { return GetByte(10); } set { SetByte(10, value); } }
        public int spOrigin { get { return GetInt32(12); } set { SetInt32(12, value); } }
        public int spPositive { get { return GetInt32(16); } set { SetInt32(16, value); } }
        public int spNegative { get { return GetInt32(20); } set { SetInt32(20, value); } }
        public int spZero { get { return GetInt32(24); } set { SetInt32(24, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
