// Stand-in for AvalonEdit's TextView: shows a TextDocument as a stack of layers (selection, text, caret, and the layers callers insert).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// The drawing part of a TextArea. It is as large as the whole text (line n at
    /// (n - 1) * LineHeight, tabs every 4 columns) and leaves scrolling to the editor's
    /// ScrollViewer. Every layer covers the whole view; later layers are drawn over earlier ones.
    /// </summary>
    public class TextView : FrameworkElement
    {
        private const int TabSize = 4;

        private TextArea textarea;
        private TextDocument document;
        private List<UIElement> layers = new List<UIElement>();
        private Dictionary<KnownLayer, UIElement> knownlayers = new Dictionary<KnownLayer, UIElement>();

        internal event EventHandler VisualLinesChanged;
        internal event EventHandler ScrollOffsetChanged;

        internal TextView(TextArea _textarea)
        {
            textarea = _textarea;
            foreach (KnownLayer kind in new[] { KnownLayer.Selection, KnownLayer.Text, KnownLayer.Caret })
            {
                var layer = new TextViewLayer(this, kind);
                layers.Add(layer);
                knownlayers[kind] = layer;
                AddVisualChild(layer);
            }
        }

        internal TextArea TextArea
        {
            get { return textarea; }
        }

        internal TextDocument Document
        {
            get { return document; }
            set
            {
                if (document != null)
                    document.Changed -= OnDocumentChanged;
                document = value;
                if (document != null)
                    document.Changed += OnDocumentChanged;
                Redraw();
            }
        }

        /// <summary>
        /// Adds a layer next to, or in place of, the layer now standing for a known one. A layer
        /// that replaces a known layer stands for it from then on.
        /// </summary>
        public void InsertLayer(UIElement layer, KnownLayer referencedLayer, LayerInsertionPosition position)
        {
            UIElement reference = knownlayers[referencedLayer];
            int index = layers.IndexOf(reference);
            switch (position)
            {
                case LayerInsertionPosition.Replace:
                    RemoveVisualChild(reference);
                    layers[index] = layer;
                    knownlayers[referencedLayer] = layer;
                    break;
                case LayerInsertionPosition.Below:
                    layers.Insert(index, layer);
                    break;
                default:
                    layers.Insert(index + 1, layer);
                    break;
            }
            AddVisualChild(layer);
            InvalidateMeasure();
        }

        internal double LineHeight
        {
            get { return Math.Ceiling(TextElement.GetFontSize(this) * TextElement.GetFontFamily(this).LineSpacing); }
        }

        internal double GetTop(DocumentLine line)
        {
            return (line.LineNumber - 1) * LineHeight;
        }

        /// <summary>
        /// Distance from the left edge to offset, which lies in line.
        /// </summary>
        internal double GetX(DocumentLine line, int offset)
        {
            offset = Math.Min(offset, line.EndOffset);
            if (offset <= line.Offset)
                return 0;
            return CreateFormattedText(document.GetText(line.Offset, offset - line.Offset)).WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// The offset nearest to a point of the view.
        /// </summary>
        internal int GetOffsetFromPoint(Point point)
        {
            int number = (int)Math.Floor(point.Y / LineHeight) + 1;
            var line = document.GetLineByNumber(Math.Max(1, Math.Min(document.LineCount, number)));
            int offset = line.Offset;
            double left = 0;
            for (int i = line.Offset + 1; i <= line.EndOffset; i++)
            {
                double right = GetX(line, i);
                if (point.X < (left + right) / 2)
                    break;
                offset = i;
                left = right;
            }
            return offset;
        }

        internal FormattedText CreateFormattedText(string text)
        {
            var typeface = new Typeface(TextElement.GetFontFamily(this), TextElement.GetFontStyle(this),
                TextElement.GetFontWeight(this), TextElement.GetFontStretch(this));
            return new FormattedText(ExpandTabs(text), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                typeface, TextElement.GetFontSize(this), TextElement.GetForeground(this) ?? Brushes.Black,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        /// <summary>
        /// Redraws every layer, e.g. after the caret or the selection moved.
        /// </summary>
        internal void InvalidateLayers()
        {
            foreach (UIElement layer in layers)
                layer.InvalidateVisual();
        }

        internal void OnScrollOffsetChanged()
        {
            ScrollOffsetChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override int VisualChildrenCount
        {
            get { return layers.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return layers[index];
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement layer in layers)
                layer.Measure(availableSize);
            if (document == null)
                return new Size();
            double width = 0;
            for (int number = 1; number <= document.LineCount; number++)
            {
                var line = document.GetLineByNumber(number);
                width = Math.Max(width, GetX(line, line.EndOffset));
            }
            // Room for the caret after the longest line.
            return new Size(width + 2, document.LineCount * LineHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement layer in layers)
                layer.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A transparent fill lets clicks anywhere in the view reach the text area.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextElement.FontFamilyProperty || e.Property == TextElement.FontSizeProperty ||
                e.Property == TextElement.FontStyleProperty || e.Property == TextElement.FontWeightProperty ||
                e.Property == TextElement.FontStretchProperty || e.Property == TextElement.ForegroundProperty)
                Redraw();
        }

        private void OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            Redraw();
        }

        private void Redraw()
        {
            InvalidateMeasure();
            InvalidateLayers();
            VisualLinesChanged?.Invoke(this, EventArgs.Empty);
        }

        private static string ExpandTabs(string text)
        {
            if (text.IndexOf('\t') < 0)
                return text;
            var builder = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\t')
                    builder.Append(' ', TabSize - builder.Length % TabSize);
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
