// Stand-in for AvalonEdit's TextDocument: the text an editor shows, with its lines and its change events.
using System;
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// Text split into lines at "\r\n", "\n" or "\r". Every edit goes through Replace, which
    /// raises Changed after the text and the line table are updated.
    /// </summary>
    public class TextDocument
    {
        private string text = string.Empty;
        private List<int> linestarts = new List<int> { 0 };

        /// <summary>
        /// Raised after each edit.
        /// </summary>
        public event EventHandler<DocumentChangeEventArgs> Changed;

        public string Text
        {
            get { return text; }
            set { Replace(0, text.Length, value ?? string.Empty); }
        }

        public int TextLength
        {
            get { return text.Length; }
        }

        public int LineCount
        {
            get { return linestarts.Count; }
        }

        public char GetCharAt(int offset)
        {
            return text[offset];
        }

        public string GetText(int offset, int length)
        {
            return text.Substring(offset, length);
        }

        public void Insert(int offset, string _text)
        {
            Replace(offset, 0, _text);
        }

        public void Remove(int offset, int length)
        {
            Replace(offset, length, string.Empty);
        }

        /// <summary>
        /// Replaces length characters at offset by _text.
        /// </summary>
        public void Replace(int offset, int length, string _text)
        {
            if (offset < 0 || offset > text.Length)
                throw new ArgumentOutOfRangeException("offset");
            if (length < 0 || offset + length > text.Length)
                throw new ArgumentOutOfRangeException("length");
            _text = _text ?? string.Empty;
            if (length == 0 && _text.Length == 0)
                return;
            var args = new DocumentChangeEventArgs(offset, text.Substring(offset, length), _text);
            text = text.Substring(0, offset) + _text + text.Substring(offset + length);
            UpdateLines();
            Changed?.Invoke(this, args);
        }

        /// <summary>
        /// The line with the given number, the first is 1.
        /// </summary>
        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > linestarts.Count)
                throw new ArgumentOutOfRangeException("number");
            int start = linestarts[number - 1];
            int next = number < linestarts.Count ? linestarts[number] : text.Length;
            int end = next;
            if (number < linestarts.Count)
            {
                // The break is "\r\n" when the line ends in both, else one character.
                end = next - 1;
                if (text[end] == '\n' && end > start && text[end - 1] == '\r')
                    end--;
            }
            return new DocumentLine(number, start, end - start, next - end);
        }

        /// <summary>
        /// The line holding offset; an offset on a line break belongs to the line it ends.
        /// </summary>
        public DocumentLine GetLineByOffset(int offset)
        {
            if (offset < 0 || offset > text.Length)
                throw new ArgumentOutOfRangeException("offset");
            int index = linestarts.BinarySearch(offset);
            if (index < 0)
                index = ~index - 1;
            return GetLineByNumber(index + 1);
        }

        private void UpdateLines()
        {
            linestarts.Clear();
            linestarts.Add(0);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                if (text[i] == '\r' || text[i] == '\n')
                    linestarts.Add(i + 1);
            }
        }
    }
}
