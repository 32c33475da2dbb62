namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The line and the place on it that a mouse event of a text-line view hit.
    /// </summary>
    public class TextLineColumnInfo : ITextLineColumnInfo
    {
        private TextLineBaseInfo line;
        private int x;
        private bool isinexpand;
        private bool isinbriefexpand;

        public TextLineColumnInfo(TextLineBaseInfo _line, int _x, bool _isinexpand, bool _isinbriefexpand)
        {
            line = _line;
            x = _x;
            isinexpand = _isinexpand;
            isinbriefexpand = _isinbriefexpand;
        }

        public TextLineBaseInfo Line { get { return line; } }
        ITextLineBaseInfo ITextLineColumnInfo.Line { get { return line; } }
        public int X { get { return x; } }
        public bool IsInExpand { get { return isinexpand; } }
        public bool IsInBriefExpand { get { return isinbriefexpand; } }
    }
}
