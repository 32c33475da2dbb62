namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The params of a TECAM data set. dwHeaderType (a FileHeaderTypes number) comes first, at
    /// the same offset in every kind, so any kind can be read to learn which one it is.
    /// </summary>
    public abstract class TECAMParamsHeader : BaseFileHeader
    {
        protected TECAMParamsHeader(int _fixedsize) : base(_fixedsize, false)
        {
        }

        public int dwHeaderType { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int dwOrder { get { return GetInt32(6); } set { SetInt32(6, value); } }
        public int dwYLimitedVelocity { get { return GetInt32(10); } set { SetInt32(10, value); } }
        public int dwCurveResolution { get { return GetInt32(14); } set { SetInt32(14, value); } }
        public int dwXRoundPls { get { return GetInt32(18); } set { SetInt32(18, value); } }
        public int dwYRoundPls { get { return GetInt32(22); } set { SetInt32(22, value); } }
        public float fXRoundMov { get { return GetSingle(26); } set { SetSingle(26, value); } }
        public float fYRoundMov { get { return GetSingle(30); } set { SetSingle(30, value); } }
    }
}
