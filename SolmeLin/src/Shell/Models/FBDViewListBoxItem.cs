/*
 * Draws one list entry as a WPF control whose DataContext is an FBDViewListBoxCore. Changing the
 * DataContext relinks the old and new entry's View to this control, so the core's IsSelected
 * setter can repaint the control that shows it. OnRender measures the word and comment text,
 * widens the control to fit them, bolds the part of the word that matches the parent's InputText,
 * and paints a background when the entry is selected. Mouse events are forwarded, together with
 * the entry, to the entry's parent list box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolmeLin.Shell.Models
{
    public class FBDViewListBoxItem : UserControl
    {
        public static readonly double DefaultWidth = 356;
        public static readonly double DefaultHeight = 16;
        public static readonly double MarginBorder = 4;
        public static readonly double MarginMiddle = 16;
        public static readonly Brush Brush_Selected = new SolidColorBrush(Color.FromArgb(255, 32, 16, 128));

        public FBDViewListBoxItem()
        {
            this.Width = DefaultWidth;
            this.Height = DefaultHeight;
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Center;
            this.Background = Brushes.Transparent;
        }

        /// <summary>
        /// Null when the DataContext is not an FBDViewListBoxCore. In that case OnRender draws
        /// nothing and the mouse handlers do nothing.
        /// </summary>
        public FBDViewListBoxCore Core { get { return (this.DataContext as FBDViewListBoxCore); } }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                // Clearing the old entry's View keeps that entry from repainting a control that no
                // longer shows it.
                if (e.OldValue is FBDViewListBoxCore)
                    ((FBDViewListBoxCore)e.OldValue).View = null;
                if (e.NewValue is FBDViewListBoxCore)
                    ((FBDViewListBoxCore)e.NewValue).View = this;
                this.InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (this.Core == null)
                return;
            FBDViewListBoxText txtword = new FBDViewListBoxText(
                this.Core.Word.ToString(),
                FBDViewListBoxText.Types.Normal | (this.Core.IsSelected ? FBDViewListBoxText.Types.Selected : 0));
            FBDViewListBoxText txtcomment = new FBDViewListBoxText(
                this.Core.Comment.ToString(),
                FBDViewListBoxText.Types.Comment | (this.Core.IsSelected ? FBDViewListBoxText.Types.Selected : 0));
            double height = Math.Max(txtword.Height, txtcomment.Height);
            // Width never drops below DefaultWidth. Example: a word 100 wide and a comment 60 wide
            // need 100 + 60 + 4*2 + 16 = 184, so 356 is used instead.
            double width = Math.Max(DefaultWidth, txtword.Width + txtcomment.Width + MarginBorder * 2 + MarginMiddle);
            // Bolds the first InputText.Length characters only when the word starts with
            // InputText, compared case-insensitively under the current culture.
            if (this.Core.Parent != null && this.Core.Parent.InputText != null &&
                this.Core.Parent.InputText.Length > 0 &&
                this.Core.Word.ToString().StartsWith(this.Core.Parent.InputText, StringComparison.CurrentCultureIgnoreCase))
                txtword.SetFontTypeface(FBDViewListBoxText.Typeface_Bold, 0, this.Core.Parent.InputText.Length);
            // Resizes the control during rendering to the measured text, so a long entry grows
            // beyond the default size.
            this.Width = width;
            this.Height = height;
            if (this.Core.IsSelected)
                ctx.DrawRectangle(Brush_Selected, null, new Rect(0, 0, width, height));
            ctx.DrawText(txtword, new Point(MarginBorder, (height - txtword.Height) / 2));
            // The comment starts after the word plus MarginMiddle. Both texts are centred
            // vertically within the taller of the two heights.
            ctx.DrawText(txtcomment, new Point(MarginBorder + txtword.Width + MarginMiddle, (height - txtcomment.Height) / 2));
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.Core?.Parent?.InvokeMouseEnter(this.Core);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.Core?.Parent?.InvokeMouseLeave(this.Core);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.Core?.Parent?.InvokeMouseMove(this.Core);
        }

        /// <summary>
        /// Tunnelling preview events are used for the left button, so the parent sees the press and
        /// the release at this control before its child elements do.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            this.Core?.Parent?.InvokeMouseDown(this.Core);
        }
        
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            this.Core?.Parent?.InvokeMouseUp(this.Core);
        }
    }
}
