/*
 * Extends the common TECAM params with a 20-byte tail, 54 bytes in all. The lp of the key-point
 * run comes first at 34 and goes to SetNone. Its count follows at 38, the reverse of the mid-point
 * kind's order.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// Free-curve params: the run of TECAMFreeKeyPointHeader at lpKeyPoints; dwUnit 0 pulses, 1 mm.
    /// </summary>
    public class TECAMFreeParamsHeader : TECAMParamsHeader
    {
        public TECAMFreeParamsHeader() : base(54)
        {
            SetNone(34);
        }

        public int lpKeyPoints { get { return GetInt32(34); } set { SetInt32(34, value); } }
        public int dwKeyPointCount { get { return GetInt32(38); } set { SetInt32(38, value); } }
        public float fXPower { get { return GetSingle(42); } set { SetSingle(42, value); } }
        public float fYPower { get { return GetSingle(46); } set { SetSingle(46, value); } }
        public int dwUnit { get { return GetInt32(50); } set { SetInt32(50, value); } }
    }
}
