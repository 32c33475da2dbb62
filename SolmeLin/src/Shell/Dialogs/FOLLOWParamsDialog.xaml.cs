/*
 * Lets the user edit the five text fields of a FOLLOWParamsModel through five text boxes. The
 * constructor copies each model value into its box, and Save copies the boxes back, so edits reach
 * the model only when Save is called. The Ensure, Cancel and Help events hand subscriptions
 * straight to the Click events of three buttons, so the caller decides when to Save and close.
 */
using SolmeLin.Core.Models;
using SolmeLin.Utility;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// FOLLOWParamsDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FOLLOWParamsDialog : Window, IDisposable
    {
        private FOLLOWParamsModel core;
        public FOLLOWParamsDialog(FOLLOWParamsModel _core)
        {
            // InitializeComponent creates the named text boxes, so it must run before any of them
            // is read or filled.
            InitializeComponent();
            core = _core;
            TO_Follow.Text = core.Follow.Text;
            TO_Time.Text = core.Period.Text;
            TO_Rate.Text = core.Profix.Text;
            TO_Mul.Text = core.Multiply.Text;
            TO_Div.Text = core.Division.Text;
        }

        public void Dispose()
        {
            // Only the model reference is dropped, so Save must be called before Dispose and Core
            // returns null afterwards.
            core = null;
        }

        public FOLLOWParamsModel Core
        {
            get { return core; }
        }

        public string Address
        {
            // This box is independent of the model, and Save does not write it back.
            get { return TO_Address.Text; }
            set { TO_Address.Text = value; }
        }

        public void Save()
        {
            core.Follow.Text = TO_Follow.Text;
            core.Period.Text = TO_Time.Text;
            core.Profix.Text = TO_Rate.Text;
            core.Multiply.Text = TO_Mul.Text;
            core.Division.Text = TO_Div.Text;
        }

        #region Event

        public event RoutedEventHandler Ensure
        {
            // Handlers are attached to the button itself, so the sender they receive is the
            // button, not the dialog.
            add { BT_Ensure.Click += value; }
            remove { BT_Ensure.Click -= value; }
        }

        public event RoutedEventHandler Cancel
        {
            add { BT_Cancel.Click += value; }
            remove { BT_Cancel.Click -= value; }
        }

        public event RoutedEventHandler Help
        {
            add { BT_Help.Click += value; }
            remove { BT_Help.Click -= value; }
        }

        #endregion
    }
}
