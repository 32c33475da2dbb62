/*
 * A find result in a function-block text document that reuses the replace element with no replace
 * window. On any text change it makes the find window rebuild its results by calling Initialize.
 */
using SolmeLin.Shell.Models;
using ICSharpCode.AvalonEdit.Document;
using System;

namespace SolmeLin.Shell.Windows
{
    public class TextFindElement : TextReplaceElement
    {
        private TextFindWindow tfwindow;
        public TextFindElement(TextFindWindow _tfwindow, FuncBlockViewModel _fbvmodel, Int32 _textoffset, String _word)
            : base(null, _fbvmodel, _textoffset, _word)
        {
            tfwindow = _tfwindow;
        }
        protected override void OnTextChanged(Object sender, DocumentChangeEventArgs e)
        {
            tfwindow.Initialize();
        }
    }
}
