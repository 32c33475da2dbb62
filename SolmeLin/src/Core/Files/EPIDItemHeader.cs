/*
 * Holds one EPID loop in 90 bytes: a name string offset at 2, then 21 four-byte int and float
 * fields packed back to back from offset 6 to 86. Only the name is a string slot, and every other
 * value is stored inline in the header.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One EPID loop. String slot 0: name.
    /// </summary>
    public class EPIDItemHeader : BaseFileHeader
    {
        /// <summary>
        /// Only string slot 0 exists here, so SetString ignores any higher index.
        /// </summary>
        private static readonly int[] strings = { 2 };

        public EPIDItemHeader() : this(90)
        {
        }

        /// <summary>
        /// FileFormat.Create builds the 2.3.15 subclass with 102 bytes, so reading an older 90-byte
        /// header leaves dwPIDMode, dwStabCheck and dwAdjustStatus at 0, because ReadFrom copies
        /// only HeaderSize bytes.
        /// </summary>
        protected EPIDItemHeader(int _fixedsize) : base(_fixedsize, false)
        {
            // Only spName starts at -1 (no string); every numeric field starts at 0.
            SetNone(2);
        }

        public int spName { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int dwTarget { get { return GetInt32(6); } set { SetInt32(6, value); } }
        public int dwMeasure { get { return GetInt32(10); } set { SetInt32(10, value); } }
        public int dwOutputType { get { return GetInt32(14); } set { SetInt32(14, value); } }
        public int dwOutputAddr { get { return GetInt32(18); } set { SetInt32(18, value); } }
        public int dwLoop { get { return GetInt32(22); } set { SetInt32(22, value); } }
        public int dwArgStart { get { return GetInt32(26); } set { SetInt32(26, value); } }
        public int dwDir { get { return GetInt32(30); } set { SetInt32(30, value); } }
        public int dwSelf { get { return GetInt32(34); } set { SetInt32(34, value); } }
        public int dwNSP { get { return GetInt32(38); } set { SetInt32(38, value); } }
        public float fKB { get { return GetSingle(42); } set { SetSingle(42, value); } }
        public float fTI { get { return GetSingle(46); } set { SetSingle(46, value); } }
        public float fTD { get { return GetSingle(50); } set { SetSingle(50, value); } }
        public float fDZ { get { return GetSingle(54); } set { SetSingle(54, value); } }
        public int dwTS { get { return GetInt32(58); } set { SetInt32(58, value); } }
        public float fV0 { get { return GetSingle(62); } set { SetSingle(62, value); } }
        public float fV1 { get { return GetSingle(66); } set { SetSingle(66, value); } }
        public int dwCalcVolume { get { return GetInt32(70); } set { SetInt32(70, value); } }
        public float fCalcRange { get { return GetSingle(74); } set { SetSingle(74, value); } }
        public int dwModifyMask { get { return GetInt32(78); } set { SetInt32(78, value); } }
        public float fSeOutAdj { get { return GetSingle(82); } set { SetSingle(82, value); } }
        /// <summary>
        /// dwCtrlMode fills bytes 86 to 89, the end of the 90-byte fixed part; any later field
        /// belongs to the subclass.
        /// </summary>
        public int dwCtrlMode { get { return GetInt32(86); } set { SetInt32(86, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
