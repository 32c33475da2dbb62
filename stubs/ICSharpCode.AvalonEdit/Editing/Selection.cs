// Stand-in for AvalonEdit's Selection: the selected range of a TextArea.
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// A selection of one range; Segments is empty when nothing is selected.
    /// </summary>
    public class Selection
    {
        private int startoffset;
        private int endoffset;

        internal Selection(int _startoffset, int _endoffset)
        {
            startoffset = System.Math.Min(_startoffset, _endoffset);
            endoffset = System.Math.Max(_startoffset, _endoffset);
        }

        public IEnumerable<ISegment> Segments
        {
            get
            {
                if (endoffset > startoffset)
                    yield return new TextSegment { StartOffset = startoffset, EndOffset = endoffset };
            }
        }

        internal int StartOffset
        {
            get { return startoffset; }
        }

        internal int Length
        {
            get { return endoffset - startoffset; }
        }
    }
}
