// Stand-in for AvalonEdit's DocumentLine: one line of a TextDocument, as it was when asked for.
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A line of a document: Offset..EndOffset is its text, the DelimiterLength characters after
    /// EndOffset its line break (0 on the last line).
    /// </summary>
    public class DocumentLine : ISegment
    {
        private int linenumber;
        private int offset;
        private int length;
        private int delimiterlength;

        internal DocumentLine(int _linenumber, int _offset, int _length, int _delimiterlength)
        {
            linenumber = _linenumber;
            offset = _offset;
            length = _length;
            delimiterlength = _delimiterlength;
        }

        /// <summary>
        /// Number of the line, the first is 1.
        /// </summary>
        public int LineNumber
        {
            get { return linenumber; }
        }

        public int Offset
        {
            get { return offset; }
        }

        public int Length
        {
            get { return length; }
        }

        public int EndOffset
        {
            get { return offset + length; }
        }

        public int DelimiterLength
        {
            get { return delimiterlength; }
        }
    }
}
