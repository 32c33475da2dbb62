// Stand-in for AvalonEdit's DocumentChangeEventArgs: what one edit of a TextDocument replaced.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// One edit: RemovedText at Offset was replaced by InsertedText.
    /// </summary>
    public class DocumentChangeEventArgs : EventArgs
    {
        private int offset;
        private string removedtext;
        private string insertedtext;

        public DocumentChangeEventArgs(int _offset, string _removedtext, string _insertedtext)
        {
            offset = _offset;
            removedtext = _removedtext ?? string.Empty;
            insertedtext = _insertedtext ?? string.Empty;
        }

        public int Offset
        {
            get { return offset; }
        }

        public string RemovedText
        {
            get { return removedtext; }
        }

        public int RemovalLength
        {
            get { return removedtext.Length; }
        }

        public string InsertedText
        {
            get { return insertedtext; }
        }

        public int InsertionLength
        {
            get { return insertedtext.Length; }
        }

        /// <summary>
        /// Where an offset of the old text lies after this edit. Offsets before the edit (and the
        /// edit's own start) stay, offsets after it shift by the change in length, and offsets
        /// inside the removed text move to its start. For "abcdef", replacing "cd" at 2 by "X":
        /// 1 stays 1, 3 becomes 2, 5 becomes 4.
        /// </summary>
        public int GetNewOffset(int _offset)
        {
            if (_offset <= offset)
                return _offset;
            if (_offset >= offset + RemovalLength)
                return _offset + InsertionLength - RemovalLength;
            return offset;
        }
    }
}
