namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The 2.3.6 ECAM data, which adds string slots 32 label type and 33 protect length, and the
    /// const-label flag (declared on ECAMHeader).
    /// </summary>
    public class ECAMHeader_Version_2_3_6 : ECAMHeader
    {
        private static readonly int[] strings = { 20, 24, 28, 32, 36, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80, 84, 88, 92, 96, 100, 104, 108, 112, 116, 120, 124, 128, 132, 136, 140, 144, 152, 156 };

        public ECAMHeader_Version_2_3_6() : base(162)
        {
            SetNone(152, 156);
        }

        public int spLabelType { get { return GetInt32(152); } set { SetInt32(152, value); } }
        public int spProtectLength { get { return GetInt32(156); } set { SetInt32(156, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
