namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A FloatLine: end point in mm.
    /// </summary>
    public class FloatLineHeader : BaseFileHeader
    {
        public FloatLineHeader() : base(10, false)
        {
        }

        public float fEndX { get { return GetSingle(2); } set { SetSingle(2, value); } }
        public float fEndY { get { return GetSingle(6); } set { SetSingle(6, value); } }
    }
}
