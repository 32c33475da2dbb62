/*
 * Dialog that edits an HMIPLINEModel through a combo box and text boxes. Assigning a non-null Core
 * copies the model into the controls through Load, and Save copies the same fields back. The
 * Ensure, Cancel and Help buttons raise the matching events with the dialog as sender. Dispose
 * detaches the model and the Ensure and Cancel subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// HMIPLINEDialog.xaml 的交互逻辑
    /// </summary>
    public partial class HMIPLINEDialog : CustomDialog, IDisposable
    {
        #region 依赖属性
        protected static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(HMIPLINEModel), typeof(HMIPLINEDialog), new PropertyMetadata(null, OnPropertyChanged_Core));
        public HMIPLINEModel Core
        {
            get { return (HMIPLINEModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HMIPLINEDialog)
                ((HMIPLINEDialog)d).OnCoreChanged(e);
        }
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // Every non-null assignment reloads, overwriting unsaved edits. Clearing Core leaves
            // the last model's values on screen.
            if (Core != null)
                Load();
        }
        #endregion

        public HMIPLINEDialog() : base()
        {
            InitializeComponent();
        }

        #region 公有属性
        public void Dispose()
        {
            // OnCoreChanged skips Load for null. Setting the events to null drops all their
            // handlers.
            Core = null;
            Ensure = null;
            Cancel = null;
            return;
        }
        #endregion

        #region 公有方法
        /// <summary>
        /// Requires a non-null Core. Save mirrors these pairs one by one, so a field added here
        /// must be added there too.
        /// </summary>
        public void Load()
        {
            CB_G0101.SelectedIndex = Core.PlaneID;
            TX_G0102.Text = Core.MotionPlot.Text;
            TX_G0201.Text = Core.AutoSwitch.Text;
            TX_G0301.Text = Core.PrevBit.Text;
            TX_G0401.Text = Core.NextBit.Text;
            TX_G0501.Text = Core.DestAddr.Text;
            TX_G0601.Text = Core.SaveToFile.Text;
            TX_G0701.Text = Core.ExportFile.Text;
            TX_G0202.Text = Core.FileAddr.Text;
            TX_G0302.Text = Core.FileFirst.Text;
            TX_G0402.Text = Core.RefreshIndex.Text;
            TX_G0502.Text = Core.ClearIndex.Text;
            TX_G0602.Text = Core.DeleteIndex.Text;
            TX_G0702.Text = Core.EndIndex.Text;
        }
        public void Save()
        {
            // If nothing is selected, SelectedIndex is -1, and that is what is written.
            Core.PlaneID = CB_G0101.SelectedIndex;
            Core.MotionPlot.Text = TX_G0102.Text;
            Core.AutoSwitch.Text = TX_G0201.Text;
            Core.PrevBit.Text = TX_G0301.Text;
            Core.NextBit.Text = TX_G0401.Text;
            Core.DestAddr.Text = TX_G0501.Text;
            Core.SaveToFile.Text = TX_G0601.Text;
            Core.ExportFile.Text = TX_G0701.Text;
            Core.FileAddr.Text = TX_G0202.Text;
            Core.FileFirst.Text = TX_G0302.Text;
            Core.RefreshIndex.Text = TX_G0402.Text;
            Core.ClearIndex.Text = TX_G0502.Text;
            Core.DeleteIndex.Text = TX_G0602.Text;
            Core.EndIndex.Text = TX_G0702.Text;
        }
        #endregion

        #region 事件
        public event RoutedEventHandler Ensure;
        public event RoutedEventHandler Cancel;
        /// <summary>
        /// Because it is declared with new, this is a separate event from an inherited Help;
        /// handlers added through a CustomDialog reference are not raised by BN_Help_Click.
        /// </summary>
        public new event RoutedEventHandler Help;
        #endregion

        private void BN_Ensure_Click(object sender, RoutedEventArgs e)
        {
            Ensure?.Invoke(this, e);
        }

        private void BN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel?.Invoke(this, e);
        }

        private void BN_Help_Click(object sender, RoutedEventArgs e)
        {
            Help?.Invoke(this, e);
        }
    }
}
