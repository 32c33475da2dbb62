namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The 2.3.2 branch path, which adds its condition (string slot 0).
    /// </summary>
    public class SFCOrBranchHeader_Version_2_3_2 : SFCOrBranchHeader
    {
        private static readonly int[] strings = { 10 };

        public SFCOrBranchHeader_Version_2_3_2() : base(14)
        {
            SetNone(10);
        }

        public int spExpr { get { return GetInt32(10); } set { SetInt32(10, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
