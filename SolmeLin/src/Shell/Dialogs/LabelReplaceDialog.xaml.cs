/*
 * Holds two label-table items and a Conruption value as dependency properties, and forwards its
 * Yes and No button clicks to subscribers as routed events. Each property change goes from a
 * static callback to a protected virtual hook. All three hooks are empty here, so a subclass can
 * override them to react. Dispose drops every handler and puts the properties back to their
 * registered defaults.
 */
using SolmeLin.Core.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    public partial class LabelReplaceDialog : CustomDialog, IDisposable
    {
        #region Constructor
        public LabelReplaceDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing Yes and No releases every subscriber. Resetting Label0, Label1 and Conruption
        /// restores the metadata defaults (null, null, None), so the dialog no longer holds the
        /// label items.
        /// </summary>
        public void Dispose()
        {
            Yes = null;
            No = null;
            Label0 = null;
            Label1 = null;
            Conruption = LabelReplaceConruption.None;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The default is null. WPF calls the change callback only when the effective value
        /// differs, so setting null again in Dispose after it is already null triggers no hook.
        /// </summary>
        public static readonly DependencyProperty Label0Property = DependencyProperty.Register("Label0", typeof(IFBDLabelTableItem), typeof(LabelReplaceDialog), new PropertyMetadata(null, OnPropertyChanged_Label0));

        public IFBDLabelTableItem Label0
        {
            get { return (IFBDLabelTableItem)GetValue(Label0Property); }
            set { SetValue(Label0Property, value); }
        }

        private static void OnPropertyChanged_Label0(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and gets the instance as a DependencyObject; the type check
            // guards the downcast before the call is routed to the instance hook.
            if (d is LabelReplaceDialog)
                (d as LabelReplaceDialog).OnLabel0Changed(e);
        }

        protected virtual void OnLabel0Changed(DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty Label1Property = DependencyProperty.Register("Label1", typeof(IFBDLabelTableItem), typeof(LabelReplaceDialog), new PropertyMetadata(null, OnPropertyChanged_Label1));

        public IFBDLabelTableItem Label1
        {
            get { return (IFBDLabelTableItem)GetValue(Label1Property); }
            set { SetValue(Label1Property, value); }
        }

        private static void OnPropertyChanged_Label1(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelReplaceDialog)
                (d as LabelReplaceDialog).OnLabel1Changed(e);
        }

        protected virtual void OnLabel1Changed(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The default None is the same value that Dispose writes back.
        /// </summary>
        public static readonly DependencyProperty ConruptionProperty = DependencyProperty.Register("Conruption", typeof(LabelReplaceConruption), typeof(LabelReplaceDialog), new PropertyMetadata(LabelReplaceConruption.None, OnPropertyChanged_Conruption));

        public LabelReplaceConruption Conruption
        {
            get { return (LabelReplaceConruption)GetValue(ConruptionProperty); }
            set { SetValue(ConruptionProperty, value); }
        }

        private static void OnPropertyChanged_Conruption(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelReplaceDialog)
                (d as LabelReplaceDialog).OnConruptionChanged(e);
        }

        protected virtual void OnConruptionChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region Events

        public event RoutedEventHandler Yes;

        public event RoutedEventHandler No;

        /// <summary>
        /// Raises Yes with the dialog rather than the button as sender, so a handler can read
        /// Label0, Label1 and Conruption from it. Nothing happens when no handler is attached.
        /// </summary>
        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            if (Yes != null)
                Yes(this, e);
        }

        /// <summary>
        /// Mirrors BN_Yes_Click for No, again passing the dialog as sender and doing nothing
        /// without subscribers.
        /// </summary>
        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            if (No != null)
                No(this, e);
        }

        #endregion
    }
}
