/*
 * Shows four choice buttons and turns each click into one of four events: SelectedFly,
 * SelectedFollow, SelectedFree and SelectedMid. Each event is raised with the dialog as sender, so
 * subscribers never deal with the buttons themselves. Dispose clears every subscription.
 */
using System;
using System.Windows;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// TECAMParamsSelectDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TECAMParamsSelectDialog : CustomDialog, IDisposable
    {
        public TECAMParamsSelectDialog() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marked new, so it hides the base member and does not call the base Dispose.
        /// </summary>
        public new void Dispose()
        {
            SelectedFly = null;
            SelectedFollow = null;
            SelectedFree = null;
            SelectedMid = null;
        }

        #region Event

        public event RoutedEventHandler SelectedFly;
        public event RoutedEventHandler SelectedFollow;
        public event RoutedEventHandler SelectedFree;
        public event RoutedEventHandler SelectedMid;

        #endregion

        private void BN_Fly_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing. Otherwise the original event args are
            // passed on, with the dialog replacing the button as sender.
            SelectedFly?.Invoke(this, e);
        }

        private void BN_Follow_Click(object sender, RoutedEventArgs e)
        {
            SelectedFollow?.Invoke(this, e);
        }

        private void BN_Free_Click(object sender, RoutedEventArgs e)
        {
            SelectedFree?.Invoke(this, e);
        }

        private void BN_Mid_Click(object sender, RoutedEventArgs e)
        {
            SelectedMid?.Invoke(this, e);
        }

    }
}
