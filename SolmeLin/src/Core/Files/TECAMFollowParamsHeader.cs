/*
 * Extends the common TECAM params with eight 4-byte floats at offsets 34 to 62, giving 66 bytes.
 * That is the same size as the fly-cut kind, so size alone cannot tell the two apart; dwHeaderType
 * does.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// Follow params (fYTotalLen holds the Y limit length).
    /// </summary>
    public class TECAMFollowParamsHeader : TECAMParamsHeader
    {
        public TECAMFollowParamsHeader() : base(66)
        {
        }

        /// <summary>
        /// The X lengths run from here to 54; fYTotalLen at 58 breaks the run before fXPreWaitLen.
        /// </summary>
        public float fXTotalLen { get { return GetSingle(34); } set { SetSingle(34, value); } }
        public float fXAcceLen { get { return GetSingle(38); } set { SetSingle(38, value); } }
        public float fXSyncLen { get { return GetSingle(42); } set { SetSingle(42, value); } }
        public float fXDeceLen { get { return GetSingle(46); } set { SetSingle(46, value); } }
        public float fXNToPLen { get { return GetSingle(50); } set { SetSingle(50, value); } }
        public float fXPToNLen { get { return GetSingle(54); } set { SetSingle(54, value); } }
        public float fYTotalLen { get { return GetSingle(58); } set { SetSingle(58, value); } }
        public float fXPreWaitLen { get { return GetSingle(62); } set { SetSingle(62, value); } }
    }
}
