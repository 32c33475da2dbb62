/*
 * Keeps one match aligned with its editor's document. The handler registered on the document's
 * Changed event maps the stored offset through every change. If the text at the new offset still
 * equals the word, it reports that Offset and Detail changed. Otherwise it has the owning window
 * run its search again. Dispose removes the handler and clears both references, after which Detail
 * is empty and later changes are ignored.
 */
using System;
using System.ComponentModel;
using ICSharpCode.AvalonEdit.Document;
using SolmeLin.Shell.Models;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// One match of a word in the code of an open function block. It follows edits of the code:
    /// an edit before it moves it, and when the word is no longer there the window listing it is
    /// asked to search again.
    /// </summary>
    public class TextReplaceElement : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The window asked to search again when the match is lost; null after Dispose.
        /// </summary>
        private TextFindWindow parent;
        private FuncBlockViewModel fbvmodel;
        /// <summary>
        /// Offset of the match's first character in the document; OnTextChanged keeps it current.
        /// </summary>
        private int textoffset;
        private string word;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public TextReplaceElement(TextFindWindow _parent, FuncBlockViewModel _fbvmodel, int _textoffset, string _word)
        {
            parent = _parent;
            fbvmodel = _fbvmodel;
            textoffset = _textoffset;
            word = _word;
            // The document now refers to this element through the handler, so the element stays
            // reachable until Dispose removes it.
            fbvmodel.CodeTextBox.Document.Changed += OnTextChanged;
        }

        public virtual void Dispose()
        {
            // After a first Dispose, fbvmodel is null, so calling Dispose again does nothing.
            if (fbvmodel != null)
                fbvmodel.CodeTextBox.Document.Changed -= OnTextChanged;
            parent = null;
            fbvmodel = null;
        }

        public TextFindWindow Parent { get { return parent; } }
        public FuncBlockViewModel View { get { return fbvmodel; } }
        public int Offset { get { return textoffset; } }
        public string Word { get { return word; } }
        public string FuncBlockName { get { return fbvmodel?.Core?.Name; } }

        /// <summary>
        /// "(line,column) text of the line".
        /// </summary>
        public string Detail
        {
            get
            {
                if (fbvmodel == null) return String.Empty;
                TextDocument document = fbvmodel.CodeTextBox.Document;
                // Min keeps the offset within the text so the line lookup stays in range. The
                // column is 1-based: offset 10 on a line starting at offset 6 gives column 5.
                DocumentLine line = document.GetLineByOffset(Math.Min(textoffset, document.TextLength));
                return String.Format("({0:d},{1:d}) {2}", line.LineNumber, textoffset - line.Offset + 1,
                    document.GetText(line.Offset, line.Length).Trim());
            }
        }

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        protected virtual void OnTextChanged(object sender, DocumentChangeEventArgs e)
        {
            if (fbvmodel == null) return;
            // GetNewOffset maps the offset through the change: inserting 3 characters before
            // offset 12 gives 15, while an edit after the match leaves it unchanged.
            textoffset = e.GetNewOffset(textoffset);
            string code = fbvmodel.Code;
            // The length test comes first so that CompareOrdinal never reads past the end of the
            // code. Any difference, such as an edit inside the word, means the match is gone.
            if (textoffset + word.Length > code.Length || String.CompareOrdinal(code, textoffset, word, 0, word.Length) != 0)
            {
                parent?.Initialize();
                return;
            }
            // A move changes the offset and can also change the line, column and line text shown
            // by Detail.
            InvokePropertyChanged("Offset");
            InvokePropertyChanged("Detail");
        }
    }
}
