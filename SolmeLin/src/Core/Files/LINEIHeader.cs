namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A LINEI unit's data: the lp of its IntLineHeader.
    /// </summary>
    public class LINEIHeader : POLYLINEHeader
    {
        public LINEIHeader() : base(6)
        {
            SetNone(2);
        }

        public int lpLine { get { return GetInt32(2); } set { SetInt32(2, value); } }
    }
}
