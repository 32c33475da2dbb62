// Stand-in for AvalonEdit's TextEditorOptions: the editor settings the indentation strategy reads.
namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// Settings of a TextEditor: one indentation step is four spaces.
    /// </summary>
    public class TextEditorOptions
    {
        internal string IndentationString
        {
            get { return "    "; }
        }
    }
}
