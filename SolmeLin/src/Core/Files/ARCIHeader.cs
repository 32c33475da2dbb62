namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An ARCI unit's data: the lp of its IntArchHeader.
    /// </summary>
    public class ARCIHeader : POLYLINEHeader
    {
        public ARCIHeader() : base(6)
        {
            SetNone(2);
        }

        public int lpArch { get { return GetInt32(2); } set { SetInt32(2, value); } }
    }
}
