namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A FloatArch: end point and centre in mm, and the direction (1 clockwise).
    /// </summary>
    public class FloatArchHeader : BaseFileHeader
    {
        public FloatArchHeader() : base(20, false)
        {
        }

        public float fEndX { get { return GetSingle(2); } set { SetSingle(2, value); } }
        public float fEndY { get { return GetSingle(6); } set { SetSingle(6, value); } }
        public float fCenterX { get { return GetSingle(10); } set { SetSingle(10, value); } }
        public float fCenterY { get { return GetSingle(14); } set { SetSingle(14, value); } }
        public byte bClockwise { get { return GetByte(18); } set { SetByte(18, value); } }
    }
}
