/*
 * A dialog that exposes two bool dependency properties, IsAccess and IsDelete, both false until
 * set, and re-raises two click handlers as its own Yes and No events. Escape closes it, and
 * Dispose detaches every subscriber.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// NextLineDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NextLineDialog : CustomDialog, IDisposable
    {
        /// <summary>
        /// The default metadata of false means IsAccess reads false until a binding or caller sets
        /// it; IsDelete below is registered the same way.
        /// </summary>
        public static readonly DependencyProperty IsAccessProperty =
            DependencyProperty.Register("IsAccess", typeof(bool), typeof(NextLineDialog), new PropertyMetadata(false));

        public static readonly DependencyProperty IsDeleteProperty =
            DependencyProperty.Register("IsDelete", typeof(bool), typeof(NextLineDialog), new PropertyMetadata(false));
        public bool IsAccess
        {
            get { return (bool)GetValue(IsAccessProperty); }
            set { SetValue(IsAccessProperty, value); }
        }

        public bool IsDelete
        {
            get { return (bool)GetValue(IsDeleteProperty); }
            set { SetValue(IsDeleteProperty, value); }
        }


        public NextLineDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing both event fields drops every handler attached to Yes and No, so the dialog
        /// stops referencing its subscribers and later clicks raise nothing.
        /// </summary>
        public void Dispose()
        {
            this.Yes = null;
            this.No = null;
        }

        public event RoutedEventHandler Yes;
        public event RoutedEventHandler No;

        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            // When nobody has subscribed, nothing is raised; otherwise the dialog itself becomes
            // the sender and the click's args are forwarded unchanged.
            if (this.Yes != null)
            {
                Yes(this, e);
            }
        }

        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            if (this.No != null)
            {
                No(this, e);
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base handling runs first, and Escape then closes the dialog even if an earlier
            // handler marked the key as handled.
            base.OnKeyDown(e);
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
