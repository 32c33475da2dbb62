/*
 * Extends the common TECAM params to 46 bytes: the mid-point count at 34, the lp of their run at
 * 38 (passed to SetNone), and dwMiddleIndex at 42.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// Mid-point params: the run of TECAMMidPointHeader at lpMidPoints.
    /// </summary>
    public class TECAMMidParamsHeader : TECAMParamsHeader
    {
        public TECAMMidParamsHeader() : base(46)
        {
            SetNone(38);
        }

        public int dwMidPointCount { get { return GetInt32(34); } set { SetInt32(34, value); } }
        public int lpMidPoints { get { return GetInt32(38); } set { SetInt32(38, value); } }
        public int dwMiddleIndex { get { return GetInt32(42); } set { SetInt32(42, value); } }
    }
}
