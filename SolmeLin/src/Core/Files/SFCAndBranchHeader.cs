namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One column of a branch path.
    /// </summary>
    public class SFCAndBranchHeader : BaseFileHeader
    {
        public SFCAndBranchHeader() : base(4, false)
        {
        }

        public short wX { get { return GetInt16(2); } set { SetInt16(2, value); } }
    }
}
