namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One path of a branch: the run of SFCAndBranchHeader at lpItem.
    /// </summary>
    public class SFCOrBranchHeader : BaseFileHeader
    {
        public SFCOrBranchHeader() : this(10)
        {
        }

        protected SFCOrBranchHeader(int _fixedsize) : base(_fixedsize, false)
        {
            SetNone(6);
        }

        public int dwItemCount { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int lpItem { get { return GetInt32(6); } set { SetInt32(6, value); } }
    }
}
