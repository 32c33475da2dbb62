/*
 * Asks the user to pick a ladder type from a combo box and reports the answer through Yes and No
 * events raised by its two buttons, leaving closing and conversion to subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// LadderConvertDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LadderConvertDialog : CustomDialog, IDisposable
    {
        public LadderConvertDialog()
        {
            InitializeComponent();
        }

        public void Dispose()
        {

        }
        /// <summary>
        /// Maps directly between the combo's selected index and the LadderTypes value, so the combo
        /// items must follow the enum's value order; for example, index 1 is the member with value
        /// 1.
        /// </summary>
        public LadderTypes LadderType
        {
            get
            {
                return (LadderTypes)CB_Type.SelectedIndex;
            }
            set
            {
                CB_Type.SelectedIndex = (int)value;
            }
        }

        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            Yes?.Invoke(this, e);
        }

        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            No?.Invoke(this, e);
        }

        public event RoutedEventHandler Yes;

        public event RoutedEventHandler No;
    }
}
