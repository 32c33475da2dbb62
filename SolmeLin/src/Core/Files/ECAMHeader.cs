/*
 * Holds the fixed 152-byte data of an ECAM unit: cam type and unit, the Y range, the count and lp
 * of its point run, 32 operand string offsets and three flag bytes. Each property reads and writes
 * the byte buffer of BaseFileHeader at a fixed offset. StringOffsets maps string slot numbers to
 * the sp fields, so AllocHeaderString can fill them by index. The protected constructor lets a
 * later layout widen the fixed part while these offsets stay where they are.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An ECAM unit's own data: cam settings, the run of ECAMItemHeader at lpItems and the
    /// operand strings, in string slots 0 to 31 in the order of the sp fields.
    /// </summary>
    public class ECAMHeader : BaseFileHeader
    {
        /// <summary>
        /// String slot i sits at byte 20 + 4 * i, so slot 0 is spXPlsMm and slot 31 (offset 144) is
        /// spSystemReserved; SetString ignores slot 32 and above on this layout.
        /// </summary>
        private static readonly int[] strings = { 20, 24, 28, 32, 36, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80, 84, 88, 92, 96, 100, 104, 108, 112, 116, 120, 124, 128, 132, 136, 140, 144 };

        /// <summary>
        /// The default HeaderSize is 152; byte 151 has no property and stays 0, which keeps the
        /// size even.
        /// </summary>
        public ECAMHeader() : this(152)
        {
        }

        /// <summary>
        /// A subclass passes a larger fixed size, and the fields declared here keep their offsets,
        /// so the subclass's own fields start at 152 or later.
        /// </summary>
        protected ECAMHeader(int _fixedsize) : base(_fixedsize, false)
        {
            // lpItems and all 32 sp fields start at -1 (no point run, no string), so an unfilled
            // sp reads back as null through GetString and not as the pool entry at offset 0; every
            // other field starts at 0.
            SetNone(16, 20, 24, 28, 32, 36, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80, 84, 88, 92, 96, 100, 104, 108, 112, 116, 120, 124, 128, 132, 136, 140, 144);
        }

        public byte bCAMType { get { return GetByte(2); } set { SetByte(2, value); } }
        public byte bCAMUnit { get { return GetByte(3); } set { SetByte(3, value); } }
        public float fYMin { get { return GetSingle(4); } set { SetSingle(4, value); } }
        public float fYMax { get { return GetSingle(8); } set { SetSingle(8, value); } }
        /// <summary>
        /// When the points are allocated back to back, point k sits at lpItems + k * HeaderSize;
        /// with the default 36-byte ECAMItemHeader, point 2 is at lpItems + 72.
        /// </summary>
        public int dwItemCount { get { return GetInt32(12); } set { SetInt32(12, value); } }
        public int lpItems { get { return GetInt32(16); } set { SetInt32(16, value); } }
        public int spXPlsMm { get { return GetInt32(20); } set { SetInt32(20, value); } }
        public int spYPlsMm { get { return GetInt32(24); } set { SetInt32(24, value); } }
        public int spXRoundPls { get { return GetInt32(28); } set { SetInt32(28, value); } }
        public int spXRoundSize { get { return GetInt32(32); } set { SetInt32(32, value); } }
        public int spYRoundPls { get { return GetInt32(36); } set { SetInt32(36, value); } }
        public int spYRoundSize { get { return GetInt32(40); } set { SetInt32(40, value); } }
        public int spKnifeDiameter { get { return GetInt32(44); } set { SetInt32(44, value); } }
        public int spKnifeNumber { get { return GetInt32(48); } set { SetInt32(48, value); } }
        public int spXFixVelocity { get { return GetInt32(52); } set { SetInt32(52, value); } }
        public int spXFixMove { get { return GetInt32(56); } set { SetInt32(56, value); } }
        public int spXFixOffset { get { return GetInt32(60); } set { SetInt32(60, value); } }
        public int spXMeasureOffset { get { return GetInt32(64); } set { SetInt32(64, value); } }
        public int spXNowOffset { get { return GetInt32(68); } set { SetInt32(68, value); } }
        public int spXTargetOffset { get { return GetInt32(72); } set { SetInt32(72, value); } }
        public int spYScaleUp { get { return GetInt32(76); } set { SetInt32(76, value); } }
        public int spYScaleDown { get { return GetInt32(80); } set { SetInt32(80, value); } }
        public int spFollowPerformance { get { return GetInt32(84); } set { SetInt32(84, value); } }
        public int spFixProfix { get { return GetInt32(88); } set { SetInt32(88, value); } }
        public int spCutLength { get { return GetInt32(92); } set { SetInt32(92, value); } }
        public int spAngleAc { get { return GetInt32(96); } set { SetInt32(96, value); } }
        public int spAngleSyn { get { return GetInt32(100); } set { SetInt32(100, value); } }
        public int spXAc { get { return GetInt32(104); } set { SetInt32(104, value); } }
        public int spXSyn { get { return GetInt32(108); } set { SetInt32(108, value); } }
        public int spXDc { get { return GetInt32(112); } set { SetInt32(112, value); } }
        public int spYAc { get { return GetInt32(116); } set { SetInt32(116, value); } }
        public int spYTotal { get { return GetInt32(120); } set { SetInt32(120, value); } }
        public int spTarget { get { return GetInt32(124); } set { SetInt32(124, value); } }
        public int spClutch { get { return GetInt32(128); } set { SetInt32(128, value); } }
        public int spPhaseID { get { return GetInt32(132); } set { SetInt32(132, value); } }
        public int spDControl { get { return GetInt32(136); } set { SetInt32(136, value); } }
        public int spSynLab { get { return GetInt32(140); } set { SetInt32(140, value); } }
        public int spSystemReserved { get { return GetInt32(144); } set { SetInt32(144, value); } }
        public byte bIsXRemember { get { return GetByte(148); } set { SetByte(148, value); } }
        public byte bIsDControl { get { return GetByte(149); } set { SetByte(149, value); } }
        public byte bDirection { get { return GetByte(150); } set { SetByte(150, value); } }

        /// <summary>
        /// Stored only by the 2.3.6 layout (after its two strings): on an older header it reads 0 and
        /// ignores writes.
        /// </summary>
        public byte bIsConstLabel { get { return GetByte(160); } set { SetByte(160, value); } }

        /// <summary>
        /// SetString and FileFormat.AllocHeaderString use this to turn a slot index into its sp
        /// offset; the 2.3.6 subclass overrides it again with two more offsets.
        /// </summary>
        protected override int[] StringOffsets { get { return strings; } }
    }
}
