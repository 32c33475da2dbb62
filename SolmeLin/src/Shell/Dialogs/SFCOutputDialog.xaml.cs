/*
 * Shows the outputs of an SFCUnitModel step as editable grid rows and writes them back only when
 * the user confirms. The constructor turns each output into one row: its condition text, plus its
 * commands joined by commas. The rows sit in an ObservableCollection bound to DG_Main, so the Add,
 * Insert and Remove handlers update the grid directly. Only BN_Yes_Click changes core, by
 * replacing its outputs with the rows; BN_No_Click closes without touching it. Dispose unbinds the
 * grid and drops both references.
 */
using SolmeLin.Core.Models;
using SolmeLin.Shell.Dialogs;
using SolmeLin.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// SFCOutputDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SFCOutputDialog : CustomDialog, IDisposable
    {
        /// <summary>
        /// The step being edited. It is set by the constructor and cleared by Dispose, so Core
        /// returns null after disposal.
        /// </summary>
        private SFCUnitModel core;
        public SFCUnitModel Core { get { return core; } }

        /// <summary>
        /// Working copy bound to the grid. Grid edits and button handlers change only this
        /// collection until Yes is pressed.
        /// </summary>
        private ObservableCollection<SFCOutputDataGridItem> items;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SFCOutputDialog(SFCUnitModel _core)
        {
            InitializeComponent();

            core = _core;
            items = new ObservableCollection<SFCOutputDataGridItem>();
            foreach (SFCUnitOutput output in _core.Outputs)
            {
                StringBuilder outputData = new StringBuilder();
                foreach (SFCOutputCommand command in output.Outputs)
                {
                    // A comma goes only between commands: commands "A" and "B" give "A,B", and an
                    // output with no commands gives an empty string.
                    if (outputData.Length > 0)
                        outputData.Append(",");
                    outputData.Append(command.Command);
                }
                // An output with no condition shows as empty text rather than null.
                string condition = output.Condition?.Text ?? string.Empty;
                string Output = outputData.ToString();
                items.Add(new SFCOutputDataGridItem { Condition = condition, Output = Output });
            }

            DG_Main.ItemsSource = items;
        }

        public void Dispose()
        {
            DG_Main.ItemsSource = null;
            core = null;
            items = null;
        }

        private void BN_Add_Click(object sender, RoutedEventArgs e)
        {
            // The new row copies the last row's condition, or "M0" when the grid is empty, and
            // starts with no output text.
            string condition = items.LastOrDefault()?.Condition ?? "M0";
            string output = String.Empty;
            items.Add(new SFCOutputDataGridItem { Condition = condition, Output = output });
        }

        private void BN_Insert_Click(object sender, RoutedEventArgs e)
        {
            int selectedIndex = DG_Main.SelectedIndex;
            // Does nothing when no row is selected, where SelectedIndex is -1.
            if (selectedIndex < 0 || selectedIndex >= items.Count())
                return;

            string condition = items[selectedIndex]?.Condition ?? "M0";
            string output = String.Empty;
            // Inserting at the selected index places the new row above the selection, with the
            // selected row's condition.
            items.Insert(selectedIndex, new SFCOutputDataGridItem { Condition = condition, Output = output });
        }

        private void BN_Remove_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied to an array first, because removing rows from items changes
            // SelectedItems while it is being walked.
            SFCOutputDataGridItem[] selected_items = DG_Main.SelectedItems?.Cast<SFCOutputDataGridItem>()?.ToArray() ?? new SFCOutputDataGridItem[0];
            foreach (SFCOutputDataGridItem selected_item in selected_items)
            {
                items.Remove(selected_item);
            }
        }

        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            // Outputs are rebuilt from scratch in row order. An empty grid leaves the step with no
            // outputs.
            // RemoveOutput narrows the step again as the last output goes, so AddOutput's widening
            // does not pile up.
            foreach (SFCUnitOutput output in core.Outputs.ToArray())
                core.RemoveOutput(output);
            for (int i = 0; i < items.Count(); i++)
            {
                // The row's position i becomes the output's index, and its condition and
                // comma-joined text are passed on as plain strings.
                core.AddOutput(i, items[i].Condition, items[i].Output);
            }

            // Redraws the step so the new outputs appear; this is skipped when no view is
            // attached.
            core?.View?.Update();

            this.Close();
        }

        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    /// <summary>
    /// One grid row. It has no change notification, so the grid only shows values that are set
    /// before it reads them.
    /// </summary>
    public class SFCOutputDataGridItem
    {
        private string condition;
        public string Condition { get { return condition; } set { condition = value; } }

        private string output;
        public string Output { get { return output; } set { output = value; } }
    }
}
