// Stand-in for AvalonEdit's IIndentationStrategy: how a TextArea indents the line a new line break starts.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Indentation
{
    /// <summary>
    /// Sets the leading white space of a line.
    /// </summary>
    public interface IIndentationStrategy
    {
        void IndentLine(TextDocument document, DocumentLine line);
    }
}
