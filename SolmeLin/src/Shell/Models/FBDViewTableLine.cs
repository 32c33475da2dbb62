/*
 * A table row drawn as four bordered text cells, either a column-title row or one label row of a
 * network's label table. Instances are recycled through a static free list: Create takes one, and
 * Dispose clears its Row and returns it. Setting Row wires the line to the row's network and works
 * out which label it shows. That label then drives the text, and OnRender lays out and styles the
 * four cells from the table widths stored per network.
 */
using SolmeLin.Core.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolmeLin.Shell.Models
{
    public class FBDViewTableLine : Canvas, IDisposable
    {
        /// <summary>
        /// Head of a singly linked free list threaded through freenext; null when no recycled
        /// instance is waiting.
        /// </summary>
        private static FBDViewTableLine FreeEntry = null;
        
        /// <summary>
        /// Pops the head of the free list, constructing a fresh line first when the list is empty.
        /// A new instance has a null freenext, so the list is empty again after it is handed out.
        /// </summary>
        public static FBDViewTableLine Create()
        {
            if (FreeEntry == null)
                FreeEntry = new FBDViewTableLine();
            FBDViewTableLine tl = FreeEntry;
            FreeEntry = FreeEntry.freenext;
            tl.isdisposed = false;
            return tl;
        }

        /// <summary>
        /// Row is cleared before the guard so that even a repeated call unhooks the network and
        /// label handlers. The isdisposed flag keeps an instance from being pushed twice, which
        /// would let Create hand the same line to two callers.
        /// </summary>
        public static void Dispose(FBDViewTableLine tl)
        {
            tl.Row = null;
            if (tl.isdisposed)
                return;
            tl.isdisposed = true;
            tl.freenext = FreeEntry;
            FreeEntry = tl;
        }
        
        /// <summary>
        /// Four cells, left to right, each Border wrapping the TextBlock of the same index; column
        /// index n matches the n passed to the text classes in OnRender.
        /// </summary>
        private Border bd_0, bd_1, bd_2, bd_3;
        private TextBlock tb_0, tb_1, tb_2, tb_3;

        /// <summary>
        /// True while the instance sits on the free list; Create resets it.
        /// </summary>
        private bool isdisposed = false;
        /// <summary>
        /// Link to the next pooled instance; only meaningful while isdisposed is true.
        /// </summary>
        private FBDViewTableLine freenext = null;

        public FBDViewTableLine()
        {
            bd_0 = new Border()
            {
                SnapsToDevicePixels = true,
                BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x80, 0x80, 0x80)),
            };
            bd_1 = new Border()
            {
                SnapsToDevicePixels = true,
                BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x80, 0x80, 0x80)),
            };
            bd_2 = new Border()
            {
                SnapsToDevicePixels = true,
                BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x80, 0x80, 0x80)),
            };
            bd_3 = new Border()
            {
                SnapsToDevicePixels = true,
                BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x80, 0x80, 0x80)),
            };
            tb_0 = new TextBlock()
            {
                SnapsToDevicePixels = true,
                Margin = new Thickness(4d, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb_1 = new TextBlock()
            {
                SnapsToDevicePixels = true,
                Margin = new Thickness(4d, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb_2 = new TextBlock()
            {
                SnapsToDevicePixels = true,
                Margin = new Thickness(4d, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb_3 = new TextBlock()
            {
                SnapsToDevicePixels = true,
                Margin = new Thickness(4d, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            bd_0.Child = tb_0;
            bd_1.Child = tb_1;
            bd_2.Child = tb_2;
            bd_3.Child = tb_3;
            this.Children.Add(bd_0);
            this.Children.Add(bd_1);
            this.Children.Add(bd_2);
            this.Children.Add(bd_3);
            // The line is display only, so mouse input passes through to whatever lies beneath.
            this.IsHitTestVisible = false;
            // Horizontal offset on the parent canvas is fixed at construction from the shared left
            // width plus the table margin, so it survives reuse from the pool.
            SetLeft(this, FBDUnitViewModel.LeftWidth + FBDViewRow.TableMarginLeft);
        }

        public void Dispose()
        {
            Dispose(this);
        }

        #region Row

        public FBDViewRowCore Row
        {
            get { return (FBDViewRowCore)GetValue(RowProperty); }
            set { SetValue(RowProperty, value); }
        }

        public static readonly DependencyProperty RowProperty =
            DependencyProperty.Register("Row", typeof(FBDViewRowCore), typeof(FBDViewTableLine), new PropertyMetadata(null,
                new PropertyChangedCallback(OnPropertyChanged_Row)));

        private static void OnPropertyChanged_Row(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewTableLine)
                ((FBDViewTableLine)d).OnRowChanged(e);
        }

        /// <summary>
        /// Moves the network subscription and the row's TableLine back reference from the old row
        /// to the new one, then recomputes Label. Unhooking the old row matters for pooled lines,
        /// which would otherwise keep reacting to a network they no longer show.
        /// </summary>
        protected virtual void OnRowChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is FBDViewRowCore)
            {
                var row = (FBDViewRowCore) e.OldValue;
                if (row.Network != null) row.Network.PropertyChanged -= OnNetworkPropertyChanged;
                row.TableLine = null;
            }
            if (e.NewValue is FBDViewRowCore)
            {
                var row = (FBDViewRowCore)e.NewValue;
                if (row.Network != null) row.Network.PropertyChanged += OnNetworkPropertyChanged;
                row.TableLine = this;
            }
            if (Row?.Network != null && Row?.Parent != null)
            {
                var network = Row.Network;
                var info = Row.Parent.NetInfos[network.ID];
                // BID is 1-based within the whole row set, and TableLineStart is the first such
                // position of this network's table, so BID 5 with TableLineStart 2 picks
                // Labels[2]. BID 0 marks the title row, which has no label; an index outside the
                // Labels range also yields null.
                int index = Row.BID - 1 - info.TableLineStart;
                Label = network == null || Row.BID == 0 || index < 0 || index >= network.Labels.Count() ? null : network.Labels[index];
            }
            else
            {
                Label = null;
            }
            InvalidateVisual();
        }

        void OnNetworkPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the Labels collection can move which label this row maps to, so
            // other network properties are ignored; the index is computed the same way as in
            // OnRowChanged.
            if (e.PropertyName.Equals("Labels") && Row?.Network != null && Row?.Parent != null)
            {
                var network = Row.Network;
                var info = Row.Parent.NetInfos[network.ID];
                int index = Row.BID - 1 - info.TableLineStart;
                Label = network == null || Row.BID == 0 || index < 0 || index >= network.Labels.Count() ? null : network.Labels[index];
            }
        }
#endregion
        #region Label

        private static void OnPropertyChanged_Label(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewTableLine)
                ((FBDViewTableLine)d).OnLabelChanged(e);
        }

        /// <summary>
        /// Keeps exactly one label subscribed, so edits to the shown label repaint this line. For
        /// network label items it also sets their View back reference to this line, and clears it
        /// on the item being replaced.
        /// </summary>
        protected virtual void OnLabelChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IFBDLabelTableItem)
                ((IFBDLabelTableItem)e.OldValue).PropertyChanged -= OnLabelPropertyChanged;
            if (e.OldValue is FBDNetworkLabelTableItem)
                ((FBDNetworkLabelTableItem)e.OldValue).View = null;
            if (e.NewValue is IFBDLabelTableItem)
                ((IFBDLabelTableItem)e.NewValue).PropertyChanged += OnLabelPropertyChanged;
            if (e.NewValue is FBDNetworkLabelTableItem)
                ((FBDNetworkLabelTableItem)e.NewValue).View = this;
            InvalidateVisual();
        }
        void OnLabelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        public IFBDLabelTableItem Label
        {
            get { return (IFBDLabelTableItem)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(IFBDLabelTableItem), typeof(FBDViewTableLine), new PropertyMetadata(null,
                new PropertyChangedCallback(OnPropertyChanged_Label)));
        #endregion

        protected void SetTypeface(TextBlock tb, Typeface tf)
        {
            tb.FontFamily = tf.FontFamily;
            tb.FontWeight = tf.Weight;
            tb.FontStretch = tf.Stretch;
            tb.FontStyle = tf.Style;
        }
        /// <summary>
        /// Copies the text and then the font and brush of whichever table text class produced ft; a
        /// plain FormattedText gets only its text.
        /// </summary>
        protected void SetText(TextBlock tb, FormattedText ft)
        {
            tb.Text = ft.Text;
            if (ft is FBDTableTitleText)
            {
                SetTypeface(tb, FBDTableTitleText.Typeface);
                tb.FontSize = FBDTableTitleText.FontSize;
                tb.Foreground = FBDTableTitleText.Foreground;
            }
            if (ft is FBDTableText)
            {
                SetTypeface(tb, FBDTableText.Typeface);
                tb.FontSize = FBDTableText.FontSize;
                tb.Foreground = FBDTableText.Foreground;
            }
        }

        /// <summary>
        /// Draws nothing itself: it positions, sizes and fills the child borders, which WPF then
        /// renders. A label row with no label returns early.
        /// </summary>
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (Row == null || Row.Network == null || Row.Parent == null || (Row.BID != 0 && Label == null))
                return;
            var network = Row.Network;
            var info = Row.Parent.NetInfos[network.ID];
            var label = Label;

            double left = 0;
            // The title row (BID 0) is pushed down by the top table margin and uses the title
            // height; label rows start at the top with the line height.
            double top = Row.BID == 0 ? FBDViewRow.TableMarginTop : 0;
            double width_0 = info.TableWidths[0];
            double width_1 = info.TableWidths[1];
            double width_2 = info.TableWidths[2];
            double width_3 = info.TableWidths[3];
            double height = Row.BID == 0 ? FBDViewRow.TableTitleHeight : FBDViewRow.TableLineHeight;
            FormattedText ft = null;

            // The second column is hidden outside ladder mode, but it keeps its width, so the
            // columns after it do not shift left.
            bd_1.Visibility = network.LadderMode == Enum_FBDLadderMode.LadderMode ? Visibility.Visible : Visibility.Hidden;
            SetTop(bd_0, top);
            SetTop(bd_1, top);
            SetTop(bd_2, top);
            SetTop(bd_3, top);

            bd_0.Width = width_0;
            bd_1.Width = width_1;
            bd_2.Width = width_2;
            bd_3.Width = width_3;
            bd_2.Height = bd_3.Height = bd_1.Height = bd_0.Height = height;
            // Title rows take fixed per-column heading text; label rows take the column's text
            // from the label.
            ft = Row.BID != 0 ? new FBDTableText(label, 0) : (FormattedText)new FBDTableTitleText(0);
            SetLeft(bd_0, left);
            SetText(tb_0, ft);
            // Each cell starts where the previous one ends, so widths 40, 30, 60 and 80 give left
            // edges 0, 40, 70 and 130.
            left += width_0;
            ft = Row.BID != 0 ? new FBDTableText(label, 1) : (FormattedText)new FBDTableTitleText(1);
            SetLeft(bd_1, left);
            SetText(tb_1, ft);
            left += width_1;
            ft = Row.BID != 0 ? new FBDTableText(label, 2) : (FormattedText)new FBDTableTitleText(2);
            SetLeft(bd_2, left);
            SetText(tb_2, ft);
            left += width_2;
            ft = Row.BID != 0 ? new FBDTableText(label, 3) : (FormattedText)new FBDTableTitleText(3);
            SetLeft(bd_3, left);
            SetText(tb_3, ft);
            left += width_3;

            if (Row.BID != 0)
            {
                // Label rows draw no top edge, so they share the bottom edge of the row above.
                // Only the first cell draws a left edge, so neighbouring cells never double a
                // vertical line.
                bd_0.BorderThickness = new Thickness(0.75, 0, 0.75, 0.75);
                bd_1.BorderThickness = new Thickness(0, 0, 0.75, 0.75);
                bd_2.BorderThickness = new Thickness(0, 0, 0.75, 0.75);
                bd_3.BorderThickness = new Thickness(0, 0, 0.75, 0.75);
                bd_0.Background = null;
                bd_1.Background = null;
                bd_2.Background = null;
                bd_3.Background = null;
            }
            else
            {
                // The title row also draws the top edge that closes the table and fills each cell
                // with the title brush.
                bd_0.BorderThickness = new Thickness(0.75, 0.75, 0.75, 0.75);
                bd_1.BorderThickness = new Thickness(0, 0.75, 0.75, 0.75);
                bd_2.BorderThickness = new Thickness(0, 0.75, 0.75, 0.75);
                bd_3.BorderThickness = new Thickness(0, 0.75, 0.75, 0.75);
                bd_0.Background = FBDViewRow.TableTitleBrush;
                bd_1.Background = FBDViewRow.TableTitleBrush;
                bd_2.Background = FBDViewRow.TableTitleBrush;
                bd_3.Background = FBDViewRow.TableTitleBrush;
            }
        }
    }
}
