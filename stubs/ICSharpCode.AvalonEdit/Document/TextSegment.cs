// Stand-in for AvalonEdit's TextSegment: a range that a TextSegmentCollection keeps in place while its document is edited.
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A range with settable ends. Held in a TextSegmentCollection, it moves with the edits of the
    /// collection's document.
    /// </summary>
    public class TextSegment : ISegment
    {
        private int startoffset;
        private int length;

        public int StartOffset
        {
            get { return startoffset; }
            set { startoffset = value; }
        }

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        /// <summary>
        /// Setting it keeps StartOffset and changes Length.
        /// </summary>
        public int EndOffset
        {
            get { return startoffset + length; }
            set { length = value - startoffset; }
        }

        int ISegment.Offset
        {
            get { return startoffset; }
        }
    }
}
