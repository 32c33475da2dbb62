/*
 * Lays out one 10-byte HSCS item: two string fields at offsets 2 and 6. Both go to SetNone on
 * construction and are listed as string slots.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One HSCS item. String slots: 0 target, 1 called routine.
    /// </summary>
    public class HSCSItemHeader : BaseFileHeader
    {
        private static readonly int[] strings = { 2, 6 };

        public HSCSItemHeader() : base(10, false)
        {
            SetNone(2, 6);
        }

        public int spTarget { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int spCallName { get { return GetInt32(6); } set { SetInt32(6, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
