using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolmeLin.Shell
{
    /// <summary>
    /// One-box integer entry within MinValue..MaxValue. As in RangeTool's boxes, text that is not
    /// an integer in range turns the box red and is put back on focus loss; NowValue is always the
    /// last valid value entered.
    /// </summary>
    public class RangeTextBox : TextBox
    {
        private int nowvalue;

        public RangeTextBox()
        {
            nowvalue = 0;
            Text = nowvalue.ToString();
        }

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(RangeTextBox), new PropertyMetadata(0, OnPropertyChanged_Range));
        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(RangeTextBox), new PropertyMetadata(int.MaxValue, OnPropertyChanged_Range));
        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        private static void OnPropertyChanged_Range(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RangeTextBox)
                ((RangeTextBox)d).OnRangeChanged();
        }

        /// <summary>
        /// A value left outside the new range is moved to its nearest end, so NowValue stays
        /// within the range the box shows.
        /// </summary>
        private void OnRangeChanged()
        {
            if (Check())
                return;
            nowvalue = Math.Min(MaxValue, Math.Max(MinValue, nowvalue));
            Text = nowvalue.ToString();
        }

        public int NowValue
        {
            get { return nowvalue; }
        }

        /// <summary>
        /// Valid text is taken at once; invalid text only colours the box.
        /// </summary>
        private bool Check()
        {
            int value;
            if (int.TryParse(Text, out value) && value >= MinValue && value <= MaxValue)
            {
                nowvalue = value;
                ClearValue(BackgroundProperty);
                return true;
            }
            Background = Brushes.Red;
            return false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            Check();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (!Check())
                Text = nowvalue.ToString();
        }
    }
}
