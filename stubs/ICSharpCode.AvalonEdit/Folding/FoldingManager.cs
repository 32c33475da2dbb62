// Stand-in for AvalonEdit's FoldingManager: the foldable ranges of a TextArea's document.
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// Holds the foldings of one document, kept in place as the text is edited and replaced
    /// whenever a folding strategy runs again. The stand-in draws no folding markers.
    /// </summary>
    public class FoldingManager
    {
        private TextSegmentCollection<TextSegment> foldings;

        private FoldingManager(TextDocument _document)
        {
            foldings = new TextSegmentCollection<TextSegment>(_document);
        }

        public static FoldingManager Install(TextArea textArea)
        {
            return new FoldingManager(textArea.Document);
        }

        internal IEnumerable<TextSegment> Foldings
        {
            get { return foldings; }
        }

        internal void UpdateFoldings(IEnumerable<NewFolding> newFoldings)
        {
            foldings.Clear();
            foreach (NewFolding folding in newFoldings)
                foldings.Add(new TextSegment { StartOffset = folding.StartOffset, EndOffset = folding.EndOffset });
        }
    }
}
