/*
 * Lets the user tick which of five fields to change in bulk and enter a new value for each. Each
 * checkbox enables or disables its matching input control through UpdateCheckBox, which runs at
 * construction and again on every check or uncheck. The buttons and F1 never close the window
 * themselves. They only raise the Ensure, Cancel and Help delegates, so the subscriber decides
 * what happens and then reads the Modify flags and New values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Shell.Models;
using System.Windows.Input;
namespace SolmeLin.Shell.Dialogs
{
    public partial class ModbusMultiplyModifyDialog : Window, IDisposable
    {
        /// <summary>
        /// Each delegate starts as an empty lambda, so invoking it before anyone subscribes does
        /// nothing instead of throwing.
        /// </summary>
        public RoutedEventHandler Ensure = (a, b) => { };
        public RoutedEventHandler Cancel = (a, b) => { };
        public RoutedEventHandler Help = (a, b) => { };
        public ModbusMultiplyModifyDialog()
        {
            InitializeComponent();
            // Runs once before any checkbox event fires, so the inputs' enabled state matches the
            // initial ticks.
            UpdateCheckBox();
            this.KeyDown += ModbusMultiplyModifyDialog_KeyDown;
        }
        void ModbusMultiplyModifyDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // Only F1 with no modifier raises Help; for example, Ctrl+F1 is ignored.
            if(e.KeyboardDevice.Modifiers == ModifierKeys.None && e.Key == Key.F1)
            {
                Help(this, new RoutedEventArgs());
            }
        }
        public void Dispose()
        {
        }
        /// <summary>
        /// IsChecked is a nullable bool, so comparing it to true counts an indeterminate (null) box
        /// as not ticked.
        /// </summary>
        public bool ModifySlaveNumber { get { return CK_1.IsChecked == true; } }
        public bool ModifyHandleCode { get { return CK_2.IsChecked == true; } }
        public bool ModifySlaveRegister { get { return CK_3.IsChecked == true; } }
        public bool ModifySlaveLength { get { return CK_4.IsChecked == true; } }
        public bool ModifyMasteRegister { get { return CK_5.IsChecked == true; } }
        /// <summary>
        /// These return the control's current value whatever the matching Modify flag says, so the
        /// flag must be checked to know whether a value applies.
        /// </summary>
        public string NewSlaveNumber { get { return TB_1.NowValue.ToString(); } }
        public string NewHandleCode { get { return CB_2.Text; } }
        public string NewSlaveRegister { get { return TB_3.NowValue.ToString(); } }
        public string NewSlaveLength { get { return TB_4.NowValue.ToString(); } }
        public string NewMasteRegister { get { return TB_5.Text; } }
        private void OnCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }
        private void OnCheckBoxUnchecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }
        private void UpdateCheckBox()
        {
            TB_1.IsEnabled = CK_1.IsChecked == true;
            CB_2.IsEnabled = CK_2.IsChecked == true;
            TB_3.IsEnabled = CK_3.IsChecked == true;
            TB_4.IsEnabled = CK_4.IsChecked == true;
            TB_5.IsEnabled = CK_5.IsChecked == true;
        }
        /// <summary>
        /// One handler serves all three buttons and tells them apart by sender reference; the
        /// dialog itself is passed on as sender.
        /// </summary>
        private void OnButtonClicked(object sender, RoutedEventArgs e)
        {
            if (sender == BT_Ensure)
                Ensure(this, e);
            if (sender == BT_Cancel)
                Cancel(this, e);
            if (sender == BT_Help)
                Help(this, e);
        }
    }
}
