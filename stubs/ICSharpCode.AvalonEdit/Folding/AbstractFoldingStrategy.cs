// Stand-in for AvalonEdit's AbstractFoldingStrategy: finds the foldings of a document and hands them to a FoldingManager.
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// A way of finding foldable ranges.
    /// </summary>
    public abstract class AbstractFoldingStrategy
    {
        /// <summary>
        /// Replaces the manager's foldings by those found in document now.
        /// </summary>
        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            manager.UpdateFoldings(CreateNewFoldings(document));
        }

        /// <summary>
        /// The foldings of document, ordered by StartOffset.
        /// </summary>
        public abstract IEnumerable<NewFolding> CreateNewFoldings(TextDocument document);
    }
}
