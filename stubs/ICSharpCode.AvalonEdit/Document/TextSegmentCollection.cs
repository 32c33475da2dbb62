// Stand-in for AvalonEdit's TextSegmentCollection: segments of one document that move with its edits.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// Segments that follow the edits of a document: text inserted or removed before a segment
    /// shifts it, text removed across one of its ends moves that end to the edit's start, and text
    /// inserted inside it or at its start makes it longer (text inserted at its end does not).
    /// With "ab{cd}" and a segment 2..6, inserting "x" at 0 gives 3..7, then "y" at 4 gives 3..8.
    /// </summary>
    public class TextSegmentCollection<T> : IEnumerable<T> where T : TextSegment
    {
        private List<T> segments = new List<T>();

        public TextSegmentCollection(TextDocument _document)
        {
            _document.Changed += OnDocumentChanged;
        }

        public int Count
        {
            get { return segments.Count; }
        }

        public void Add(T item)
        {
            segments.Add(item);
        }

        public bool Remove(T item)
        {
            return segments.Remove(item);
        }

        public void Clear()
        {
            segments.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return segments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return segments.GetEnumerator();
        }

        private void OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            foreach (T segment in segments)
            {
                int start = e.GetNewOffset(segment.StartOffset);
                int end = e.GetNewOffset(segment.EndOffset);
                segment.StartOffset = start;
                segment.EndOffset = Math.Max(start, end);
            }
        }
    }
}
