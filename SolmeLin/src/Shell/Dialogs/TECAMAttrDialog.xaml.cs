/*
 * A dialog code-behind that holds a TECAMDataSetModel in the Core dependency property and turns
 * button clicks into public routed events raised with the dialog as sender. Write, Read and Yes
 * first call Core.ParseBack. If that throws, the exception message goes to App.IFParent.ShowError
 * and the event is not raised, so subscribers see those events only after ParseBack has succeeded.
 * IsMonitoring switches CanClose and the Write, Read and No buttons together, and Dispose clears
 * Core.
 */
using Draverio.TECAM.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// TECAMAttrDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TECAMAttrDialog : CustomDialog, IDisposable
    {
        public TECAMAttrDialog()
        {
            InitializeComponent();
        }

        #region Methods

        public void Dispose()
        {
            // Clearing Core goes through the dependency property, so OnCoreChanged runs, and it
            // does nothing here.
            Core = null;
        }
        #endregion

        #region DependencyProperties

        /***** Core *****/
        protected static readonly DependencyProperty CoreProperty = 
            DependencyProperty.Register("Core", typeof(Core.Models.TECAMDataSetModel), typeof(TECAMAttrDialog),
                new PropertyMetadata(null, OnPropertyChanged_Core));
        public Core.Models.TECAMDataSetModel Core
        {
            set { SetValue(CoreProperty, value); }
            get { return (Core.Models.TECAMDataSetModel)GetValue(CoreProperty); }
        }
        /// <summary>
        /// PropertyMetadata needs a static callback. It forwards to the instance handler only when
        /// the changed object is this dialog type.
        /// </summary>
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TECAMAttrDialog)
                (d as TECAMAttrDialog).OnCoreChanged(e);
        }
        /// <summary>
        /// Intentionally empty: a new model needs no extra setup in this dialog.
        /// </summary>
        private void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        

        /***** IsMonitoring *****/
        protected static readonly DependencyProperty IsMonitoringProperty =
            DependencyProperty.Register("IsMonitoring", typeof(bool), typeof(TECAMAttrDialog),
                new PropertyMetadata(false, OnPropertyChanged_IsMonitoring));
        public bool IsMonitoring
        {
            set { SetValue(IsMonitoringProperty, value); }
            get { return (bool)GetValue(IsMonitoringProperty); }
        }
        private static void OnPropertyChanged_IsMonitoring(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TECAMAttrDialog)
                (d as TECAMAttrDialog).OnIsMonitoringChanged(e);
        }
        /// <summary>
        /// When IsMonitoring is true, CanClose becomes false and Write, Read and No are disabled.
        /// When it is false, all four are restored. CreateSub, Yes and Help are not touched here.
        /// </summary>
        private void OnIsMonitoringChanged(DependencyPropertyChangedEventArgs e)
        {
            CanClose = !IsMonitoring;
            BN_Write.IsEnabled = !IsMonitoring;
            BN_Read.IsEnabled = !IsMonitoring;
            BN_No.IsEnabled = !IsMonitoring;
        }
        #endregion

        #region Events

        /***** CreateSub *****/
        public event RoutedEventHandler CreateSub;
        /// <summary>
        /// Raised directly, without ParseBack, so Core is not validated on this path.
        /// </summary>
        private void BN_CreateSub_Click(object sender, RoutedEventArgs e)
        {
            CreateSub?.Invoke(this, e);
        }

        /***** Write *****/
        public event RoutedEventHandler Write;
        private void BN_Write_Click(object sender, RoutedEventArgs e)
        {
            // ParseBack must succeed before Write is raised. On failure the message is shown and
            // the early return skips the event.
            try
            {
                Core.ParseBack();
            }
            catch(Exception ex)
            {
                App.IFParent.ShowError(ex.Message);
                return;
            }
            Write?.Invoke(this, e);
        }

        /***** Read *****/
        public event RoutedEventHandler Read;
        private void BN_Read_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as Write: Read is raised only after Core.ParseBack has completed without
            // throwing.
            try
            {
                Core.ParseBack();
            }
            catch(Exception ex)
            {
                App.IFParent.ShowError(ex.Message);
                return;
            }
            Read?.Invoke(this, e);
        }

        /***** Yes *****/
        public event RoutedEventHandler Yes;
        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            // Same guard again: a ParseBack exception shows its message and suppresses Yes.
            try
            {
                Core.ParseBack();
            }
            catch(Exception ex)
            {
                App.IFParent.ShowError(ex.Message);
                return;
            }
            Yes?.Invoke(this, e);
        }

        /***** No *****/
        public event RoutedEventHandler No;
        /// <summary>
        /// No skips ParseBack, so cancelling works even when the model cannot be parsed back.
        /// </summary>
        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            No?.Invoke(this, e);
        }


        /***** Help *****/
        public event RoutedEventHandler Help;
        private void BN_Help_Click(object sender, RoutedEventArgs e)
        {
            Help?.Invoke(this, e);
        }
        #endregion
    }
}
