// Stand-in for AvalonEdit's TextArea: the editing part of a TextEditor (caret, selection, keyboard and mouse).
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Indentation;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// Edits a TextDocument shown by its TextView: typing replaces the selection, Enter breaks
    /// the line and indents it by IndentationStrategy, arrows/Home/End move the caret (with Shift
    /// they select), Back/Delete remove, Ctrl+A/C/X/V select all, copy, cut and paste, and the
    /// mouse places the caret and drags a selection. Caret and selection move with the edits.
    /// </summary>
    public class TextArea : FrameworkElement
    {
        private TextView textview;
        private TextDocument document;
        private TextEditorOptions options;
        private Selection selection = new Selection(0, 0);
        private IIndentationStrategy indentationstrategy;
        private int caretoffset;
        private int anchor;

        internal TextArea(TextEditorOptions _options)
        {
            options = _options;
            textview = new TextView(this);
            AddVisualChild(textview);
            Focusable = true;
            FocusVisualStyle = null;
            Cursor = Cursors.IBeam;
        }

        public TextView TextView
        {
            get { return textview; }
        }

        public Selection Selection
        {
            get { return selection; }
        }

        public IIndentationStrategy IndentationStrategy
        {
            get { return indentationstrategy; }
            set { indentationstrategy = value; }
        }

        internal TextDocument Document
        {
            get { return document; }
            set
            {
                if (document != null)
                    document.Changed -= OnDocumentChanged;
                document = value;
                textview.Document = value;
                if (document != null)
                    document.Changed += OnDocumentChanged;
                MoveCaret(0, false);
            }
        }

        /// <summary>
        /// Setting it drops the selection; an offset past the text goes to its end.
        /// </summary>
        internal int CaretOffset
        {
            get { return caretoffset; }
            set { MoveCaret(value, false); }
        }

        /// <summary>
        /// Selects length characters at start and puts the caret after them.
        /// </summary>
        internal void Select(int start, int length)
        {
            if (start < 0 || length < 0 || start + length > document.TextLength)
                throw new ArgumentOutOfRangeException("start");
            MoveCaret(start, false);
            MoveCaret(start + length, true);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return textview;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            textview.Measure(availableSize);
            return textview.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            textview.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (document == null || e.Handled || string.IsNullOrEmpty(e.Text) || char.IsControl(e.Text[0]))
                return;
            ReplaceSelection(e.Text);
            BringCaretIntoView();
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (document == null || e.Handled)
                return;
            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            var line = document.GetLineByOffset(caretoffset);
            switch (e.Key)
            {
                // Ctrl is ignored for the arrows, Home and End, so Ctrl+Left/Right move one
                // character and Ctrl+Home/End stay on the line, unlike AvalonEdit's word and
                // document moves.
                case Key.Left:
                    if (caretoffset > line.Offset)
                        MoveCaret(caretoffset - 1, shift);
                    else if (line.LineNumber > 1)
                        MoveCaret(document.GetLineByNumber(line.LineNumber - 1).EndOffset, shift);
                    break;
                case Key.Right:
                    if (caretoffset < line.EndOffset)
                        MoveCaret(caretoffset + 1, shift);
                    else if (line.LineNumber < document.LineCount)
                        MoveCaret(document.GetLineByNumber(line.LineNumber + 1).Offset, shift);
                    break;
                case Key.Up:
                case Key.Down:
                    // The column is kept as a character count clipped to the target line;
                    // AvalonEdit keeps the caret's visual x position instead.
                    int number = line.LineNumber + (e.Key == Key.Up ? -1 : 1);
                    if (number >= 1 && number <= document.LineCount)
                    {
                        var target = document.GetLineByNumber(number);
                        MoveCaret(target.Offset + Math.Min(caretoffset - line.Offset, target.Length), shift);
                    }
                    break;
                case Key.Home:
                    MoveCaret(line.Offset, shift);
                    break;
                case Key.End:
                    MoveCaret(line.EndOffset, shift);
                    break;
                case Key.Back:
                    if (selection.Length > 0)
                        ReplaceSelection(string.Empty);
                    else if (caretoffset > line.Offset)
                        document.Remove(caretoffset - 1, 1);
                    else if (line.LineNumber > 1)
                    {
                        var previous = document.GetLineByNumber(line.LineNumber - 1);
                        document.Remove(previous.EndOffset, previous.DelimiterLength);
                    }
                    break;
                case Key.Delete:
                    if (selection.Length > 0)
                        ReplaceSelection(string.Empty);
                    else if (caretoffset < line.EndOffset)
                        document.Remove(caretoffset, 1);
                    else
                        document.Remove(line.EndOffset, line.DelimiterLength);
                    break;
                case Key.Enter:
                    // Inserts Environment.NewLine, whereas AvalonEdit inserts the line break
                    // already used by the document at the caret's line.
                    ReplaceSelection(Environment.NewLine);
                    if (indentationstrategy != null)
                    {
                        int newline = document.GetLineByOffset(caretoffset).LineNumber;
                        indentationstrategy.IndentLine(document, document.GetLineByNumber(newline));
                        var indented = document.GetLineByNumber(newline);
                        string text = document.GetText(indented.Offset, indented.Length);
                        MoveCaret(indented.Offset + text.Length - text.TrimStart(' ', '\t').Length, false);
                    }
                    break;
                case Key.Tab:
                    // Tab always replaces the selection with one IndentationString; AvalonEdit
                    // instead indents every line when the selection spans several lines.
                    ReplaceSelection(options.IndentationString);
                    break;
                case Key.A:
                    if (!ctrl)
                        return;
                    Select(0, document.TextLength);
                    break;
                case Key.C:
                case Key.X:
                    if (!ctrl)
                        return;
                    // With nothing selected, Ctrl+C and Ctrl+X do nothing here, while AvalonEdit
                    // by default copies or cuts the whole caret line.
                    if (selection.Length > 0)
                    {
                        Clipboard.SetText(document.GetText(selection.StartOffset, selection.Length));
                        if (e.Key == Key.X)
                            ReplaceSelection(string.Empty);
                    }
                    break;
                case Key.V:
                    if (!ctrl)
                        return;
                    if (Clipboard.ContainsText())
                        ReplaceSelection(Clipboard.GetText());
                    break;
                // Other keys stay unhandled, so this stub has no undo, redo or PageUp/PageDown,
                // all of which AvalonEdit has.
                default:
                    return;
            }
            BringCaretIntoView();
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (document == null)
                return;
            Focus();
            // Only single clicks are handled; the double-click word selection of AvalonEdit is
            // absent here.
            MoveCaret(textview.GetOffsetFromPoint(e.GetPosition(textview)), (Keyboard.Modifiers & ModifierKeys.Shift) != 0);
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (document != null && IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
                MoveCaret(textview.GetOffsetFromPoint(e.GetPosition(textview)), true);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            textview.InvalidateLayers();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            textview.InvalidateLayers();
        }

        /// <summary>
        /// Puts the caret at offset; with extend the selection runs from the anchor to it, else
        /// the anchor moves along and nothing stays selected.
        /// </summary>
        private void MoveCaret(int offset, bool extend)
        {
            int length = document == null ? 0 : document.TextLength;
            offset = Math.Max(0, Math.Min(offset, length));
            // Never between the two characters of a "\r\n" break.
            if (document != null && offset > document.GetLineByOffset(offset).EndOffset)
                offset = document.GetLineByOffset(offset).EndOffset;
            caretoffset = offset;
            if (!extend)
                anchor = offset;
            selection = new Selection(anchor, caretoffset);
            textview.InvalidateLayers();
        }

        private void ReplaceSelection(string text)
        {
            int start = selection.Length > 0 ? selection.StartOffset : caretoffset;
            document.Replace(start, selection.Length, text);
            MoveCaret(start + text.Length, false);
        }

        private void BringCaretIntoView()
        {
            var line = document.GetLineByOffset(caretoffset);
            textview.BringIntoView(new Rect(textview.GetX(line, caretoffset), textview.GetTop(line), 1, textview.LineHeight));
        }

        private void OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            anchor = e.GetNewOffset(anchor);
            caretoffset = e.GetNewOffset(caretoffset);
            selection = new Selection(e.GetNewOffset(selection.StartOffset), e.GetNewOffset(selection.StartOffset + selection.Length));
        }
    }
}
