/*
 * Extends the common TECAM params, whose fields end at offset 34, with eight 4-byte fields from 34
 * to 65, giving 66 bytes. dwMagic at 46 splits the three fields before it from the four it gates.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// Fly-cut params. The last four fields are valid when dwMagic is 1131796.
    /// </summary>
    public class TECAMFlyParamsHeader : TECAMParamsHeader
    {
        public TECAMFlyParamsHeader() : base(66)
        {
        }

        public float fXTotalLen { get { return GetSingle(34); } set { SetSingle(34, value); } }
        public float fSyncDegree { get { return GetSingle(38); } set { SetSingle(38, value); } }
        public int dwKnifeNumber { get { return GetInt32(42); } set { SetInt32(42, value); } }
        /// <summary>
        /// The four fields gated by this value take offsets 50 to 65.
        /// </summary>
        public int dwMagic { get { return GetInt32(46); } set { SetInt32(46, value); } }
        public int dwCurveShape { get { return GetInt32(50); } set { SetInt32(50, value); } }
        public float fSyncStartAngle { get { return GetSingle(54); } set { SetSingle(54, value); } }
        public float fSyncX { get { return GetSingle(58); } set { SetSingle(58, value); } }
        public float fStartVelocity { get { return GetSingle(62); } set { SetSingle(62, value); } }
    }
}
