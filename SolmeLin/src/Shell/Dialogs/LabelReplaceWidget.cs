/*
 * Shows one label-table item as read-only text. The label and address sit side by side in a fixed
 * top row, and the comment spans both columns below them. Setting Label refills all three boxes.
 * Setting Conruption gives the label box or the address box a red border and leaves the other
 * black.
 */
using SolmeLin.Core.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolmeLin.Shell.Dialogs
{
    public class LabelReplaceWidget : Grid
    {
        public LabelReplaceWidget() : base()
        {
            // The boxes are created before any property can change, so both change hooks can
            // always write to them.
            tb_label = new TextBox() { IsReadOnly = true };
            tb_address = new TextBox() { IsReadOnly = true };
            // Only the comment box wraps, and it shows at most 32 lines.
            tb_comment = new TextBox() { IsReadOnly = true, MaxLines = 32, TextWrapping = TextWrapping.Wrap };
            // Row 0 is fixed at 20 pixels and row 1 takes the remaining height. The two columns
            // split the width equally.
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20, GridUnitType.Pixel) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // Grid children default to row 0, column 0, so only the address column and the
            // comment's row and span need setting.
            SetColumn(tb_address, 1);
            SetRow(tb_comment, 1);
            SetColumnSpan(tb_comment, 2);
            this.Children.Add(tb_label);
            this.Children.Add(tb_address);
            this.Children.Add(tb_comment);
        }

        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(IFBDLabelTableItem), typeof(LabelReplaceWidget), new PropertyMetadata(null, OnPropertyChanged_Label));

        public IFBDLabelTableItem Label
        {
            get { return (IFBDLabelTableItem)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        private static void OnPropertyChanged_Label(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelReplaceWidget)
                (d as LabelReplaceWidget).OnLabelChanged(e);
        }

        protected virtual void OnLabelChanged(DependencyPropertyChangedEventArgs e)
        {
            // Because ?? binds tighter than ?:, a null item or a null field each gives an empty
            // string, so the box is never set to null.
            tb_label.Text = Label == null ? string.Empty : Label.Label ?? string.Empty;
            tb_address.Text = Label == null ? string.Empty : Label.Address ?? string.Empty;
            tb_comment.Text = Label == null ? string.Empty : Label.Comment ?? string.Empty;
        }

        public static readonly DependencyProperty ConruptionProperty = DependencyProperty.Register("Conruption", typeof(LabelReplaceConruption), typeof(LabelReplaceWidget), new PropertyMetadata(LabelReplaceConruption.None, OnPropertyChanged_Conruption));

        public LabelReplaceConruption Conruption
        {
            get { return (LabelReplaceConruption)GetValue(ConruptionProperty); }
            set { SetValue(ConruptionProperty, value); }
        }

        private static void OnPropertyChanged_Conruption(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelReplaceWidget)
                (d as LabelReplaceWidget).OnConruptionChanged(e);
        }

        protected virtual void OnConruptionChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only the Label and Address values turn a border red. None and any other value leave
            // both black, and the comment box's border is never changed.
            tb_label.BorderBrush = Conruption == LabelReplaceConruption.Label ? Brushes.Red : Brushes.Black;
            tb_address.BorderBrush = Conruption == LabelReplaceConruption.Address ? Brushes.Red : Brushes.Black;
        }

        /// <summary>
        /// Assigned once in the constructor and never replaced.
        /// </summary>
        private TextBox tb_label, tb_address, tb_comment;
    }
}
