/*
 * Draws a narrow overlay along the right edge of a TextLineDiagramViewModel, marking dark green
 * bands where the current diagram's comparison pairs fall among the view model's Items. Each
 * pair's start and end are mapped to items by a forward-only scan, and neighbouring pairs are
 * merged into one band. Band positions are scaled from item IDs to the control's height. It
 * repaints when the parent's Items change and when its size changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Markup;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class TextLineVerticalScrollHint : Control
    {
        private TextLineDiagramViewModel parent;
        public TextLineVerticalScrollHint(TextLineDiagramViewModel _parent)
        {
            parent = _parent;
            parent.PropertyChanged += OnParentPropertyChanged;
            // An 18-wide strip on the right edge, inset 18 at top and bottom, that ignores hit
            // testing so mouse input reaches the content beneath.
            Width = 18;
            IsHitTestVisible = false;
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Stretch;
            Margin = new Thickness(0, 18, 0, 18);
            InvalidateVisual();
        }
        public void Dispose()
        {
            parent.PropertyChanged -= OnParentPropertyChanged;
            parent = null;
        }
        public TextLineDiagramViewModel ViewParent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Scans Items from index bsid and returns the first item with a diagram and a network that
        /// is not before (netid, row): a later network, a collapsed network with that ID, or the
        /// same network at a row at or past row. bsid is left at the returned index and never moves
        /// back, so positions must be asked for in ascending order; an earlier position just
        /// returns the item at the cursor.
        /// </summary>
        protected TextLineBaseInfo _MoveBase(int netid, int row, ref int bsid)
        {
            while (bsid < parent.Items.Count)
            {
                TextLineBaseInfo f = parent.Items[bsid];
                if (f.Diagram != null && f.Network != null && f.Network.ID >= netid
                    && (f.Network.ID > netid || !f.Network.IsExpand || f.Row >= row))
                    return f;
                else bsid++;
            }
            return null;
        }

        public static readonly Brush Brush_Compare = new SolidColorBrush(new Color() { A = 255, R = 8, G = 64, B = 8 });
        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Items") InvalidateVisual();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (parent?.Core == null || parent?.ItemPanel == null) return;
            // Nothing is marked when the content fits vertically.
            if (parent.ItemPanel.ExtentHeight == parent.ItemPanel.ViewportHeight) return;
            double value = ActualHeight;
            // When horizontal scrolling is possible, 18 is taken off the usable height.
            if (parent.ItemPanel.ExtentWidth > parent.ItemPanel.ViewportWidth) value -= 18;
            DrawingContext dc = drawingContext;
            TextLineDiagramInfo info = parent?.Core?.TextInfo as TextLineDiagramInfo;
            if (parent?.Core != null)
            {
                CompareLadderPair pair = null;
                TextLineBaseInfo newstart = null;
                TextLineBaseInfo start = null;
                TextLineBaseInfo end = null;
                int id = 0;
                // Pairs are grouped into bands: while the next pair starts at or before the
                // current end item, the band grows. Otherwise the finished band is drawn and a new
                // one starts at that pair.
                foreach (var pa in info.ComparePairs)
                {
                    if (pair == null)
                    {
                        start = _MoveBase(pa.NetStart, pa.Y1, ref id);
                        if (start == null) break;
                        end = _MoveBase(pa.NetEnd, pa.Y2, ref id);
                        if (end == null) break;
                    }
                    else
                    {
                        newstart = _MoveBase(pa.NetStart, pa.Y1, ref id);
                        if (newstart == null) break;
                        if (end == null) break;
                        if (newstart.ID > end.ID)
                        {
                            if (start != null && end != null && end.ID >= start.ID) 
                                dc.DrawRectangle(Brush_Compare, null, new Rect(0, (start.ID - 1) * value / parent.Items.Count, 6, (end.ID - start.ID + end.BlockSize) * value / parent.Items.Count));
                            start = newstart;
                        }
                        end = _MoveBase(pa.NetEnd, pa.Y2, ref id);
                        if (end == null) break;
                    }
                    pair = pa;
                }
                // Draws the last open band. Its top is (start.ID - 1) * value / Count and its
                // height reaches through end's block: with 200 items, value 400, start ID 11, end
                // ID 20 and BlockSize 1, the band is 6 wide and runs from y = 20 to 40.
                if (start != null && end != null && end.ID >= start.ID)
                    dc.DrawRectangle(Brush_Compare, null, new Rect(0, (start.ID - 1) * value / parent.Items.Count, 6, (end.ID - start.ID + end.BlockSize) * value / parent.Items.Count));
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidateVisual();
        }
    }
}
