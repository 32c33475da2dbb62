// Stand-in for AvalonEdit's TextViewPosition: a line and column in a TextEditor.
namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// A place in the text; Line and Column both start at 1.
    /// </summary>
    public struct TextViewPosition
    {
        private int line;
        private int column;

        public TextViewPosition(int _line, int _column)
        {
            line = _line;
            column = _column;
        }

        public int Line
        {
            get { return line; }
            set { line = value; }
        }

        public int Column
        {
            get { return column; }
            set { column = value; }
        }
    }
}
