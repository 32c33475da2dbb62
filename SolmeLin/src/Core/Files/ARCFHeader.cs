namespace SolmeLin.Core.Files
{
    /// <summary>
    /// An ARCF unit's data: the lp of its FloatArchHeader.
    /// </summary>
    public class ARCFHeader : POLYLINEHeader
    {
        public ARCFHeader() : base(6)
        {
            SetNone(2);
        }

        public int lpArch { get { return GetInt32(2); } set { SetInt32(2, value); } }
    }
}
