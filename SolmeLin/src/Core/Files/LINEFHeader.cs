namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A LINEF unit's data: the lp of its FloatLineHeader.
    /// </summary>
    public class LINEFHeader : POLYLINEHeader
    {
        public LINEFHeader() : base(6)
        {
            SetNone(2);
        }

        public int lpLine { get { return GetInt32(2); } set { SetInt32(2, value); } }
    }
}
