/*
 * A number pad control that turns clicks on its digit buttons into NumberClick events carrying the
 * digit, and relays back and clear clicks as BackClick and ClearClick. It keeps no entered value
 * itself, so subscribers must build the number.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// NumboardBase.xaml 的交互逻辑
    /// </summary>
    public partial class NumboardBase : UserControl
    {
        public event NumberClickEventHandler NumberClick;
        public event RoutedEventHandler BackClick;
        public event RoutedEventHandler ClearClick;

        public NumboardBase()
        {
            InitializeComponent();
        }

        //数字按钮
        private void BT_Num_Click(object sender, RoutedEventArgs e)
        {
            // Only CustomButton senders are handled, and the digit comes from the button's
            // displayed content, so content "7" gives Number 7; content that is not an integer
            // makes Int32.Parse throw.
            if (sender is CustomButton)
            {
                NumberClickEventArgs e2 = new NumberClickEventArgs(Int32.Parse((sender as CustomButton).Content.ToString()));
                if (this.NumberClick != null)
                {
                    NumberClick(this, e2);
                }
            }
        }

        //退格按钮
        private void BN_Back_Click(object sender, RoutedEventArgs e)
        {
            if (this.BackClick != null)
            {
                BackClick(this, e);
            }
        }

        //清除按钮
        private void BN_Clear_Click(object sender, RoutedEventArgs e)
        {
            if (this.ClearClick != null)
            {
                ClearClick(this, e);
            }
        }
    }

    public class NumberClickEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor, so the number cannot change after the event is raised.
        /// </summary>
        public int Number { get; private set; }
        public NumberClickEventArgs(int _number)
        {
            Number = _number;
        }
    }
}
