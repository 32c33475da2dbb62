namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A header placed in the image being written, with its byte offset (the value that lp
    /// fields store).
    /// </summary>
    public class LocatedFileHeader
    {
        private BaseFileHeader header;
        private int lpheader;

        public LocatedFileHeader(BaseFileHeader _header, int _lpheader)
        {
            header = _header;
            lpheader = _lpheader;
        }

        public BaseFileHeader Header { get { return header; } }

        public int LPHeader { get { return lpheader; } }
    }
}
