// Stand-in for AvalonEdit's NewFolding: a foldable range found by a folding strategy.
namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// A range that can be folded, from StartOffset to EndOffset (exclusive).
    /// </summary>
    public class NewFolding
    {
        private int startoffset;
        private int endoffset;

        public NewFolding(int _startoffset, int _endoffset)
        {
            startoffset = _startoffset;
            endoffset = _endoffset;
        }

        public int StartOffset
        {
            get { return startoffset; }
        }

        public int EndOffset
        {
            get { return endoffset; }
        }
    }
}
