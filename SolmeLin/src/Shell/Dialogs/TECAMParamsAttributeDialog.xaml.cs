/*
 * A dialog code-behind that holds a TECAMDataSetModel in Core and does nothing when Core changes.
 * Its only button, Yes, raises the Yes event to subscribers and then closes the dialog itself,
 * without calling ParseBack. Dispose clears Core through the dependency property.
 */
using Draverio.TECAM.Shell;
using Draverio.TECAM.Curves;
using Draverio.TECAM.Frees;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// TECAMParamsAttributeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TECAMParamsAttributeDialog : CustomDialog, IDisposable
    {
        public TECAMParamsAttributeDialog()
        {
            InitializeComponent();
        }

        #region Methods

        public void Dispose()
        {
            Core = null;
        }
        #endregion

        #region DependencyProperties

        /***** Core *****/
        protected static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(Core.Models.TECAMDataSetModel), typeof(TECAMParamsAttributeDialog),
                new PropertyMetadata(null, OnPropertyChanged_Core));
        public Core.Models.TECAMDataSetModel Core
        {
            set { SetValue(CoreProperty, value); }
            get { return (Core.Models.TECAMDataSetModel)GetValue(CoreProperty); }
        }
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TECAMParamsAttributeDialog)
                (d as TECAMParamsAttributeDialog).OnCoreChanged(e);
        }
        /// <summary>
        /// Intentionally empty: a new model needs no setup here.
        /// </summary>
        private void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Events

        
        /***** Yes *****/
        public event RoutedEventHandler Yes;
        /// <summary>
        /// Subscribers run before Close, so they can still read Core and the dialog's state. The
        /// dialog closes whether or not anything is subscribed.
        /// </summary>
        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            Yes?.Invoke(this, e);
            Close();
        }
        
        #endregion
    }
}
