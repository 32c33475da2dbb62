using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using SolmeLin.Core.Models;
using static SolmeLin.Utility.App;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// Edits the argument registers of the subroutines that a high-speed counter compare table
    /// calls, one table row at a time. Registers are edited in place; closing other than by Ensure
    /// puts back what they were when Core was set, and Ensure closes only when every register fits
    /// its argument.
    /// </summary>
    public partial class HSCSArgDialog : CustomDialog, IDisposable
    {
        private HSCSModel core;
        private Dictionary<HSCSArg, string> olds = new Dictionary<HSCSArg, string>();

        public HSCSArgDialog()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            Core = null;
        }

        public HSCSModel Core
        {
            get { return core; }
            set
            {
                core = value;
                olds.Clear();
                CB_Items.Items.Clear();
                DG_Args.ItemsSource = null;
                if (core == null) return;
                foreach (HSCSItem item in core.Items)
                {
                    CB_Items.Items.Add(item);
                    foreach (HSCSArg arg in item.Args)
                        olds[arg] = arg.Register;
                }
                CB_Items.SelectedIndex = CB_Items.Items.Count > 0 ? 0 : -1;
            }
        }

        public HSCSItem SelectedItem
        {
            get { return CB_Items.SelectedItem as HSCSItem; }
            set { CB_Items.SelectedItem = value; }
        }

        private void CB_Items_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DG_Args.ItemsSource = SelectedItem?.Args;
        }

        private void BN_Ensure_Click(object sender, RoutedEventArgs e)
        {
            DG_Args.CommitEdit(DataGridEditingUnit.Row, true);
            foreach (HSCSArg arg in olds.Keys.Where(a => a.Argument != null && !string.IsNullOrEmpty(a.Register)))
            {
                ValueParseException exp = new ValueModel(null, CALLModel.GetValueFormat(arg.Argument)).Assert(arg.Register);
                if (exp != null)
                {
                    SelectedItem = arg.Parent;
                    IFParent.ShowError(exp.Message);
                    return;
                }
            }
            olds.Clear();
            Close();
        }

        private void BN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing other than by Ensure cancels the edits.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            DG_Args.CancelEdit(DataGridEditingUnit.Row);
            foreach (var old in olds)
                old.Key.Register = old.Value;
            olds.Clear();
        }
    }
}
