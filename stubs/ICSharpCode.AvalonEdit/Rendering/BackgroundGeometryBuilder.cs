// Stand-in for AvalonEdit's BackgroundGeometryBuilder: the outline of text segments in a TextView, for layers to fill.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// Collects one rectangle per line covered by each added segment and joins them into one
    /// geometry. Parts of a segment beyond the text are left out.
    /// </summary>
    public class BackgroundGeometryBuilder
    {
        private bool aligntomiddleofpixels;
        private bool extendtofullwidthatlineend;
        private double cornerradius;
        private List<Rect> rects = new List<Rect>();

        /// <summary>
        /// Puts the edges on the middle of pixels, so a 1-pixel outline stays sharp.
        /// </summary>
        public bool AlignToMiddleOfPixels
        {
            get { return aligntomiddleofpixels; }
            set { aligntomiddleofpixels = value; }
        }

        /// <summary>
        /// Stretches a segment that goes on past a line's end to the right edge of the view.
        /// </summary>
        public bool ExtendToFullWidthAtLineEnd
        {
            get { return extendtofullwidthatlineend; }
            set { extendtofullwidthatlineend = value; }
        }

        public double CornerRadius
        {
            get { return cornerradius; }
            set { cornerradius = value; }
        }

        public void AddSegment(TextView textView, ISegment segment)
        {
            var document = textView.Document;
            if (document == null)
                return;
            int start = Math.Max(0, Math.Min(segment.Offset, document.TextLength));
            int end = Math.Max(start, Math.Min(segment.EndOffset, document.TextLength));
            var line = document.GetLineByOffset(start);
            while (true)
            {
                bool goeson = end > line.EndOffset;
                double left = textView.GetX(line, Math.Max(start, line.Offset));
                double right = textView.GetX(line, Math.Min(end, line.EndOffset));
                if (goeson && extendtofullwidthatlineend)
                    right = Math.Max(right, textView.ActualWidth);
                if (right > left)
                    rects.Add(new Rect(left, textView.GetTop(line), right - left, textView.LineHeight));
                if (!goeson || line.LineNumber == document.LineCount)
                    break;
                line = document.GetLineByNumber(line.LineNumber + 1);
            }
        }

        /// <summary>
        /// The union of the rectangles collected, or null when there are none.
        /// </summary>
        public Geometry CreateGeometry()
        {
            Geometry geometry = null;
            foreach (Rect rect in rects)
            {
                var r = rect;
                if (aligntomiddleofpixels)
                    r = new Rect(new Point(Math.Round(r.Left) + 0.5, Math.Round(r.Top) + 0.5),
                        new Point(Math.Round(r.Right) + 0.5, Math.Round(r.Bottom) + 0.5));
                var part = new RectangleGeometry(r, cornerradius, cornerradius);
                geometry = geometry == null ? (Geometry)part : Geometry.Combine(geometry, part, GeometryCombineMode.Union, null);
            }
            return geometry;
        }
    }
}
