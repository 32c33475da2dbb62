namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One column of a merge path.
    /// </summary>
    public class SFCAndMergeHeader : BaseFileHeader
    {
        public SFCAndMergeHeader() : base(4, false)
        {
        }

        public short wX { get { return GetInt16(2); } set { SetInt16(2, value); } }
    }
}
