/*
 * Lays out a 12-byte ladder routine argument: two single bytes, bValueType at 2 and bIOAccess at
 * 3, followed by the name and comment string fields at 4 and 8.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An argument of a ladder routine. String slots: 0 name, 1 comment.
    /// </summary>
    public class LadderDiagramArgumentHeader : BaseFileHeader
    {
        /// <summary>
        /// Byte offsets of string slots 0 and 1, the same ones the constructor passes to SetNone.
        /// </summary>
        private static readonly int[] strings = { 4, 8 };

        public LadderDiagramArgumentHeader() : base(12, false)
        {
            SetNone(4, 8);
        }

        public byte bValueType { get { return GetByte(2); } set { SetByte(2, value); } }
        public byte bIOAccess { get { return GetByte(3); } set { SetByte(3, value); } }
        public int spName { get { return GetInt32(4); } set { SetInt32(4, value); } }
        public int spComment { get { return GetInt32(8); } set { SetInt32(8, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
