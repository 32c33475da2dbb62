// Stand-in for AvalonEdit's C# indentation strategy: brace-based indentation for the function-block code editor.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    /// <summary>
    /// Indents a line like the line above it, one step deeper after a line ending in '{' and one
    /// step shallower for a line starting with '}'. After "if (a) {" indented by 4 the next line
    /// gets 8 spaces.
    /// </summary>
    public class CSharpIndentationStrategy : IIndentationStrategy
    {
        private TextEditorOptions options;

        public CSharpIndentationStrategy(TextEditorOptions _options)
        {
            options = _options;
        }

        public void IndentLine(TextDocument document, DocumentLine line)
        {
            string text = document.GetText(line.Offset, line.Length);
            string indent = string.Empty;
            if (line.LineNumber > 1)
            {
                var previous = document.GetLineByNumber(line.LineNumber - 1);
                string above = document.GetText(previous.Offset, previous.Length);
                indent = above.Substring(0, above.Length - above.TrimStart(' ', '\t').Length);
                if (above.TrimEnd().EndsWith("{"))
                    indent += options.IndentationString;
            }
            if (text.TrimStart(' ', '\t').StartsWith("}") && indent.EndsWith(options.IndentationString))
                indent = indent.Substring(0, indent.Length - options.IndentationString.Length);
            int oldlength = text.Length - text.TrimStart(' ', '\t').Length;
            document.Replace(line.Offset, oldlength, indent);
        }
    }
}
