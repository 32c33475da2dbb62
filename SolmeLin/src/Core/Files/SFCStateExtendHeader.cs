namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A state's or jump's number and the run of SFCOutputHeader at lpOutput.
    /// </summary>
    public class SFCStateExtendHeader : BaseFileHeader
    {
        public SFCStateExtendHeader() : base(14, false)
        {
            SetNone(10);
        }

        public int dwStateID { get { return GetInt32(2); } set { SetInt32(2, value); } }
        public int dwOutputCount { get { return GetInt32(6); } set { SetInt32(6, value); } }
        public int lpOutput { get { return GetInt32(10); } set { SetInt32(10, value); } }
    }
}
