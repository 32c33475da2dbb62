/*
 * Keeps Content in step with IsChecked by choosing between two object-valued dependency
 * properties. UpdateContent runs from both properties' change callback and from the Checked,
 * Unchecked and Indeterminate overrides, so changing either content or the state refreshes what is
 * shown.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace SolmeLin.Shell
{
    /// <summary>
    /// A toggle button whose Content follows its state: CheckedContent while IsChecked is true,
    /// DefaultContent otherwise (unchecked or indeterminate).
    /// </summary>
    public class CustomToggleButton : ToggleButton
    {
        public static readonly DependencyProperty DefaultContentProperty =
            DependencyProperty.Register("DefaultContent", typeof(object), typeof(CustomToggleButton), new PropertyMetadata(null, OnPropertyChanged_Contents));
        public object DefaultContent
        {
            get { return GetValue(DefaultContentProperty); }
            set { SetValue(DefaultContentProperty, value); }
        }

        public static readonly DependencyProperty CheckedContentProperty =
            DependencyProperty.Register("CheckedContent", typeof(object), typeof(CustomToggleButton), new PropertyMetadata(null, OnPropertyChanged_Contents));
        public object CheckedContent
        {
            get { return GetValue(CheckedContentProperty); }
            set { SetValue(CheckedContentProperty, value); }
        }

        /// <summary>
        /// Shared by both properties and static because the static field initializers reference it;
        /// the type check skips any other DependencyObject.
        /// </summary>
        private static void OnPropertyChanged_Contents(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CustomToggleButton)
                ((CustomToggleButton)d).UpdateContent();
        }

        /// <summary>
        /// The base call raises Checked first, so its handlers still see the old Content.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            UpdateContent();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            UpdateContent();
        }

        protected override void OnIndeterminate(RoutedEventArgs e)
        {
            base.OnIndeterminate(e);
            UpdateContent();
        }

        private void UpdateContent()
        {
            // Only true counts as checked, so both false and null show DefaultContent. Content set
            // directly stays until a content property or the state changes.
            Content = IsChecked == true ? CheckedContent : DefaultContent;
        }
    }
}
