namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A branch: the run of SFCOrBranchHeader at lpItem.
    /// </summary>
    public class SFCBranchHeader : BaseFileHeader
    {
        public SFCBranchHeader() : base(10, false)
        {
            SetNone(6);
        }

        public int dwItemCount { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int lpItem { get { return GetInt32(6); } set { SetInt32(6, value); } }
    }
}
