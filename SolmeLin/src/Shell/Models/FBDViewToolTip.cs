/*
 * A tooltip that shows details of an FBDValueModel assigned to its Core property: a bold title,
 * then label, address, comment and error lines, the last four of which collapse when they have
 * nothing to show. Each Core change closes the tooltip and starts a one-second timer. When it
 * fires, the tooltip opens only if Core is then non-null. A non-null Core of another type still
 * opens it, showing whatever text was last set. The text blocks are built once in the constructor,
 * and afterwards only their text and visibility change.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using SolmeLin.Core.Models;
using SolmeLin.Properties;

namespace SolmeLin.Shell.Models
{
    public class FBDViewToolTip : ToolTip
    {
        private StackPanel sp;
        private TextBlock tb_title;
        private TextBlock tb_label;
        private TextBlock tb_address;
        private TextBlock tb_comment;
        private TextBlock tb_error;
        private DispatcherTimer timer;
        public FBDViewToolTip()
        {
            sp = new StackPanel()
            {
                Orientation = Orientation.Vertical
            };
            tb_title = new TextBlock()
            {
                Margin = new Thickness(2, 1, 2, 4),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeights.Bold
            };
            tb_label = new TextBlock()
            {
                Margin = new Thickness(2, 1, 2, 1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb_address = new TextBlock()
            {
                Margin = new Thickness(2, 1, 2, 1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb_comment = new TextBlock()
            {
                Margin = new Thickness(2, 1, 2, 1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb_error = new TextBlock()
            {
                Margin = new Thickness(2, 1, 2, 1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.Red
            };
            // The timer is created with a 1000 ms interval on this element's dispatcher.
            // OnCoreChanged starts it; its one tick stops it and sets IsOpen from whether Core is non-null.
            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(1000), DispatcherPriority.Normal, OnTimer, Dispatcher);
            sp.Children.Add(tb_title);
            sp.Children.Add(tb_label);
            sp.Children.Add(tb_address);
            sp.Children.Add(tb_comment);
            sp.Children.Add(tb_error);
            this.Content = sp;
        }
        /// <summary>
        /// Typed as object so any value can be assigned; only an FBDValueModel fills in the text.
        /// The static callback forwards every change to the instance's OnCoreChanged.
        /// </summary>
        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(object), typeof(FBDViewToolTip), new PropertyMetadata(null, OnPropertyChanged_Core));
        public object Core
        {
            get
            {
                return GetValue(CoreProperty);
            }
            set
            {
                SetValue(CoreProperty, value);
            }
        }
        static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FBDViewToolTip)
            {
                (d as FBDViewToolTip).OnCoreChanged(e);
            }
        }
        protected void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // Each change first closes the popup and then starts the delay, so a tooltip never
            // stays open showing a previous Core's text.
            IsOpen = false;
            timer.Start();
            if (Core is FBDValueModel)
            {
                FBDValueModel vm = Core as FBDValueModel;
                String label = vm.Label?.Label;
                // The address is null when the parent info equals the value manager's EmptyInfo,
                // which collapses the address line. If VM is null, both sides of the comparison
                // are null, so the address is null too.
                String address = vm?.VM?.VIParent == vm?.VM?.ValueManager?.EmptyInfo ? null : vm?.VM?.VIParent?.OriginName;
                String comment = vm?.Comment;
                tb_title.Text = SolmeLin.Properties.Resources.SFCTooltip_Symbol;
                // The format puts the resource caption first and the value second, so a caption C
                // and a label L give "C:L".
                tb_label.Text = String.Format("{1}:{0}", label, SolmeLin.Properties.Resources.SFCTooltip_Symbol);
                tb_address.Text = String.Format("{1}:{0}", address, SolmeLin.Properties.Resources.SFCTooltip_Address);
                tb_comment.Text = String.Format("{1}:{0}", comment, SolmeLin.Properties.Resources.SFCTooltip_Comment);
                tb_error.Text = String.Format("{1}:{0}", vm.Error?.Message, SolmeLin.Properties.Resources.SFCTooltip_Error);
                tb_label.Visibility = label != null && label.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
                tb_address.Visibility = address != null && address.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
                tb_comment.Visibility = comment != null && comment.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
                // The error line shows whenever an Error object exists, even if its Message is
                // null or empty.
                tb_error.Visibility = vm.Error != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        void OnTimer(object sender, EventArgs e)
        {
            timer.Stop();
            IsOpen = Core != null;
        }
    }
}
