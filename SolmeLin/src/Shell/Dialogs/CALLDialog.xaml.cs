/*
 * Shows a CALLModel held in the Core dependency property and passes its Yes, No and Help button
 * clicks on as events whose sender is the dialog. Each change of Core updates the SP_ATCHID panel,
 * which is visible only when the model is an ATCHModel. Dispose clears Core, which runs the same
 * change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Core;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// CALLDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CALLDialog : CustomDialog, IDisposable
    {
        public CALLDialog()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            // Setting Core to null goes through OnCoreChanged, so the ATCHID panel also collapses
            // here.
            Core = null;
        }

        #region Dependency Properties

        public CALLModel Core
        {
            get { return (CALLModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(CALLModel), typeof(CALLDialog), new PropertyMetadata(null, OnPropertyChanged_Core));
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CALLDialog)
                ((CALLDialog)d).OnCoreChanged(e);
        }
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null Core is not an ATCHModel, so the panel is collapsed whenever no model is set.
            SP_ATCHID.Visibility = Core is ATCHModel ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Events

        public event RoutedEventHandler Yes;
        public event RoutedEventHandler No;
        public event RoutedEventHandler Help;

        #endregion

        #region Event Handler

        /// <summary>
        /// The dialog, not the button, is passed as sender. With no subscriber the click does
        /// nothing. The No and Help handlers below follow the same pattern.
        /// </summary>
        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            if (Yes != null)
                Yes(this, e);
        }

        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            if (No != null)
                No(this, e);
        }

        private void BN_Help_Click(object sender, RoutedEventArgs e)
        {
            if (Help != null)
                Help(this, e);
        }

        #endregion
    }
}
