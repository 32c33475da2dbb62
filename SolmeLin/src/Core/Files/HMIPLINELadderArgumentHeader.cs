/*
 * Lays out an HMIPLINE unit's own data as a 58-byte header: dwPlaneID at offset 2, then thirteen
 * 4-byte string fields at 6 + 4n. The same thirteen offsets go to SetNone in the constructor and
 * to StringOffsets, so each sp field is both set up on construction and reported as a string slot.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An HMIPLINE unit's own data: the plane and 13 operand strings, in string slots 0 to 12 in
    /// the order of the sp fields (58 bytes).
    /// </summary>
    public class HMIPLINELadderArgumentHeader : BaseFileHeader
    {
        /// <summary>
        /// Slot n sits at strings[n]. For example, slot 4 is offset 22 (spDestAddr), and slot 12 is
        /// offset 54, whose 4 bytes end at 58, the fixed size.
        /// </summary>
        private static readonly int[] strings = { 6, 10, 14, 18, 22, 26, 30, 34, 38, 42, 46, 50, 54 };

        public HMIPLINELadderArgumentHeader() : base(58, false)
        {
            SetNone(6, 10, 14, 18, 22, 26, 30, 34, 38, 42, 46, 50, 54);
        }

        public int dwPlaneID { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int spMotionPlot { get { return GetInt32(6); } set { SetInt32(6, value); } }
        public int spAutoSwitch { get { return GetInt32(10); } set { SetInt32(10, value); } }
        public int spNextBit { get { return GetInt32(14); } set { SetInt32(14, value); } }
        public int spPrevBit { get { return GetInt32(18); } set { SetInt32(18, value); } }
        public int spDestAddr { get { return GetInt32(22); } set { SetInt32(22, value); } }
        public int spSaveToFile { get { return GetInt32(26); } set { SetInt32(26, value); } }
        public int spExportFile { get { return GetInt32(30); } set { SetInt32(30, value); } }
        public int spFileAddr { get { return GetInt32(34); } set { SetInt32(34, value); } }
        public int spFileFirst { get { return GetInt32(38); } set { SetInt32(38, value); } }
        public int spRefreshIndex { get { return GetInt32(42); } set { SetInt32(42, value); } }
        public int spClearIndex { get { return GetInt32(46); } set { SetInt32(46, value); } }
        public int spDeleteIndex { get { return GetInt32(50); } set { SetInt32(50, value); } }
        public int spEndIndex { get { return GetInt32(54); } set { SetInt32(54, value); } }

        /// <summary>
        /// Returns the one static table shared by every instance, so a change to its contents would
        /// reach them all.
        /// </summary>
        protected override int[] StringOffsets { get { return strings; } }
    }
}
