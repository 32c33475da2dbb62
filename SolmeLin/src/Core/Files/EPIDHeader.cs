namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An EPID unit's own data: the run of EPIDItemHeader at lpItems.
    /// </summary>
    public class EPIDHeader : BaseFileHeader
    {
        public EPIDHeader() : base(10, false)
        {
            SetNone(6);
        }

        public int dwItemsCount { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int lpItems { get { return GetInt32(6); } set { SetInt32(6, value); } }
    }
}
