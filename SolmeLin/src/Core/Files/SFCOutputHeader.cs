namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One output of a state. String slots: 0 condition, 1 output commands.
    /// </summary>
    public class SFCOutputHeader : BaseFileHeader
    {
        private static readonly int[] strings = { 2, 6 };

        public SFCOutputHeader() : base(10, false)
        {
            SetNone(2, 6);
        }

        public int spCondition { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int spOutput { get { return GetInt32(6); } set { SetInt32(6, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
