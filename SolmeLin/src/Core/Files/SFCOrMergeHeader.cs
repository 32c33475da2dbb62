namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One path of a merge: the run of SFCAndMergeHeader at lpItem.
    /// </summary>
    public class SFCOrMergeHeader : BaseFileHeader
    {
        public SFCOrMergeHeader() : this(10)
        {
        }

        protected SFCOrMergeHeader(int _fixedsize) : base(_fixedsize, false)
        {
            SetNone(6);
        }

        public int dwItemCount { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int lpItem { get { return GetInt32(6); } set { SetInt32(6, value); } }
    }
}
