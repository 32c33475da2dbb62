// Stand-in for AvalonEdit's built-in layers: draws a TextView's selection, text or caret.
using System.Windows;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// One of the three layers a TextView starts with; the kind says what it draws.
    /// </summary>
    internal class TextViewLayer : Layer
    {
        private static readonly Brush SelectionBrush = CreateSelectionBrush();

        public TextViewLayer(TextView _textview, KnownLayer _knownlayer) : base(_textview, _knownlayer)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var view = Owner;
            var document = view.Document;
            if (document == null)
                return;
            switch (Kind)
            {
                case KnownLayer.Selection:
                    var builder = new BackgroundGeometryBuilder();
                    foreach (var segment in view.TextArea.Selection.Segments)
                        builder.AddSegment(view, segment);
                    var geometry = builder.CreateGeometry();
                    if (geometry != null)
                        drawingContext.DrawGeometry(SelectionBrush, null, geometry);
                    break;
                case KnownLayer.Text:
                    // This stub draws every line on each render, while AvalonEdit builds and draws
                    // only the lines in view.
                    for (int number = 1; number <= document.LineCount; number++)
                    {
                        var line = document.GetLineByNumber(number);
                        var text = view.CreateFormattedText(document.GetText(line.Offset, line.Length));
                        drawingContext.DrawText(text, new Point(0, view.GetTop(line)));
                    }
                    break;
                case KnownLayer.Caret:
                    if (view.TextArea.IsKeyboardFocused)
                    {
                        var caretline = document.GetLineByOffset(view.TextArea.CaretOffset);
                        var rect = new Rect(view.GetX(caretline, view.TextArea.CaretOffset), view.GetTop(caretline), 1, view.LineHeight);
                        drawingContext.DrawRectangle(Brushes.Black, null, rect);
                    }
                    break;
            }
        }

        private static Brush CreateSelectionBrush()
        {
            var brush = new SolidColorBrush(SystemColors.HighlightColor) { Opacity = 0.4 };
            brush.Freeze();
            return brush;
        }
    }
}
