namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An IntArch: end point and centre in pulses, and the direction (1 clockwise).
    /// </summary>
    public class IntArchHeader : BaseFileHeader
    {
        public IntArchHeader() : base(20, false)
        {
        }

        public int dwEndX { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int dwEndY { get { return GetInt32(6); } set { SetInt32(6, value); } }
        public int dwCenterX { get { return GetInt32(10); } set { SetInt32(10, value); } }
        public int dwCenterY { get { return GetInt32(14); } set { SetInt32(14, value); } }
        public byte bClockwise { get { return GetByte(18); } set { SetByte(18, value); } }
    }
}
