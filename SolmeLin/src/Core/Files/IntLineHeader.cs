namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An IntLine: end point in pulses.
    /// </summary>
    public class IntLineHeader : BaseFileHeader
    {
        public IntLineHeader() : base(10, false)
        {
        }

        public int dwEndX { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int dwEndY { get { return GetInt32(6); } set { SetInt32(6, value); } }
    }
}
