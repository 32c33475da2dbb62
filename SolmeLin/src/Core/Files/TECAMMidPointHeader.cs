/*
 * One 10-byte mid point: integer X and Y at offsets 2 and 6, stored in the run at lpMidPoints.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One mid point.
    /// </summary>
    public class TECAMMidPointHeader : BaseFileHeader
    {
        public TECAMMidPointHeader() : base(10, false)
        {
        }

        public int dwX { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int dwY { get { return GetInt32(6); } set { SetInt32(6, value); } }
    }
}
