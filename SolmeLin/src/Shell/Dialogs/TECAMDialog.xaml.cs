/*
 * A dialog code-behind built on the same Core and IsMonitoring pattern, with two extra behaviours.
 * When Core is set to a model that has no TECAMParams, the dialog waits one second on a background
 * task. It then shows a TECAMParamsSelectDialog on the UI thread so the user can pick Fly, Follow,
 * Free or Mid parameters, and it closes itself if nothing was picked. Yes rejects FreeParams whose
 * summed key-point resolution exceeds 2048 before calling ParseBack. Write and Read raise their
 * events without calling ParseBack.
 */
using Draverio.TECAM.Flys;
using Draverio.TECAM.Frees;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// TECAMDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TECAMDialog : CustomDialog, IDisposable
    {
        public TECAMDialog()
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
            DependencyProperty.Register("Core", typeof(Core.Models.TECAMDataSetModel), typeof(TECAMDialog),
                new PropertyMetadata(null, OnPropertyChanged_Core));
        public Core.Models.TECAMDataSetModel Core
        {
            set { SetValue(CoreProperty, value); }
            get { return (Core.Models.TECAMDataSetModel)GetValue(CoreProperty); }
        }
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TECAMDialog)
                (d as TECAMDialog).OnCoreChanged(e);
        }
        /// <summary>
        /// The chooser starts only for a non-null model without parameters. Setting Core to null,
        /// as Dispose does, or to a model that already has TECAMParams does nothing.
        /// </summary>
        private void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Core != null && Core.TECAMParams == null)
            {
                // Runs on a background task, so the property callback returns at once. The
                // one-second sleep delays the chooser without blocking the UI.
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(1000);
                    // WPF objects can be used only on their dispatcher thread, so the chooser and
                    // all access to Core are marshalled back with Dispatcher.Invoke.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // If this dialog was hidden or closed during the delay, no chooser is
                        // shown.
                        if (!IsVisible) return;
                        using (var dlg = new TECAMParamsSelectDialog())
                        {
                            dlg.Owner = this;
                            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            // Each selection handler stores a new parameters object of the
                            // matching kind and closes the chooser, which ends ShowDialog.
                            dlg.SelectedFly += (sender1, e1) => { Core.TECAMParams = new FlyParams(); dlg.Close(); };
                            dlg.SelectedFollow += (sender1, e1) => { Core.TECAMParams = new Draverio.TECAM.Follows.FollowParams(); dlg.Close(); };
                            dlg.SelectedFree += (sender1, e1) => { Core.TECAMParams = new FreeParams(); dlg.Close(); };
                            dlg.SelectedMid += (sender1, e1) => { Core.TECAMParams = new MidParams(); dlg.Close(); };
                            dlg.ShowDialog();
                        }
                        // If the chooser closed without a selection, TECAMParams is still null and
                        // this dialog closes as well. The null-conditional also covers Core having
                        // been cleared meanwhile.
                        if (Core?.TECAMParams == null) Close();
                    }));
                });
            }
        }
        

        /***** IsMonitoring *****/
        protected static readonly DependencyProperty IsMonitoringProperty =
            DependencyProperty.Register("IsMonitoring", typeof(bool), typeof(TECAMDialog),
                new PropertyMetadata(false, OnPropertyChanged_IsMonitoring));
        public bool IsMonitoring
        {
            set { SetValue(IsMonitoringProperty, value); }
            get { return (bool)GetValue(IsMonitoringProperty); }
        }
        private static void OnPropertyChanged_IsMonitoring(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TECAMDialog)
                (d as TECAMDialog).OnIsMonitoringChanged(e);
        }
        private void OnIsMonitoringChanged(DependencyPropertyChangedEventArgs e)
        {
            // Same switching as in TECAMAttrDialog: monitoring blocks closing and disables Write,
            // Read and No.
            CanClose = !IsMonitoring;
            BN_Write.IsEnabled = !IsMonitoring;
            BN_Read.IsEnabled = !IsMonitoring;
            BN_No.IsEnabled = !IsMonitoring;
        }
        #endregion

        #region Events

        /***** CreateSub *****/
        public event RoutedEventHandler CreateSub;
        private void BN_CreateSub_Click(object sender, RoutedEventArgs e)
        {
            CreateSub?.Invoke(this, e);
        }

        /***** Write *****/
        public event RoutedEventHandler Write;
        /// <summary>
        /// Unlike TECAMAttrDialog, Write and Read here raise their events without calling ParseBack
        /// first.
        /// </summary>
        private void BN_Write_Click(object sender, RoutedEventArgs e)
        {
            Write?.Invoke(this, e);
        }

        /***** Read *****/
        public event RoutedEventHandler Read;
        private void BN_Read_Click(object sender, RoutedEventArgs e)
        {
            Read?.Invoke(this, e);
        }

        /***** Yes *****/
        public event RoutedEventHandler Yes;
        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            // For FreeParams, adds up Resolution over the key points whose LineType.E is nonzero;
            // points with E equal to 0 are ignored. For example, resolutions 1000, 800 and 300
            // give 2100, which is more than 2048, so the error is shown and nothing else happens.
            // A total of exactly 2048 passes.
            if (Core.TECAMParams is FreeParams)
            {
                FreeParams p = (Core.TECAMParams as FreeParams);
                int n = 0;
                foreach (var kp in p.KeyPoints)
                {
                    if (kp.LineType.E != 0)
                        n += kp.Resolution;
                }
                if (n > 2048)
                {
                    App.IFParent.ShowError("解析度的总和超过了2048。");
                    return;
                }
            }
            // ParseBack runs only after the resolution check passes. A failure shows its message
            // and keeps Yes from being raised.
            try
            {
                Core.ParseBack();
            }
            catch (Exception ex)
            {
                App.IFParent.ShowError(ex.Message);
                return;
            }
            Yes?.Invoke(this, e);
        }

        /***** No *****/
        public event RoutedEventHandler No;
        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            // Raised without any check or ParseBack.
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
