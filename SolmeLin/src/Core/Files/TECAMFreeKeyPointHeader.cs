/*
 * Lays out one 22-byte key point: dwLineType, dwX and dwY as integers at 2, 6 and 10, the float fK
 * at 14 and dwResolution at 18.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One key point of a free curve.
    /// </summary>
    public class TECAMFreeKeyPointHeader : BaseFileHeader
    {
        public TECAMFreeKeyPointHeader() : base(22, false)
        {
        }

        public int dwLineType { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int dwX { get { return GetInt32(6); } set { SetInt32(6, value); } }
        public int dwY { get { return GetInt32(10); } set { SetInt32(10, value); } }
        public float fK { get { return GetSingle(14); } set { SetSingle(14, value); } }
        public int dwResolution { get { return GetInt32(18); } set { SetInt32(18, value); } }
    }
}
