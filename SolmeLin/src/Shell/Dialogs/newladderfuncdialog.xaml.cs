/*
 * Backs the dialog that names a new ladder function and chooses the function block that receives
 * it, either an existing non-library block or a new one. The constructor proposes a free function
 * name, fills the combo box with the block names plus a final "new block" entry, and proposes a
 * free name for a new block. The static DefaultFuncBlock keeps the last chosen block across dialog
 * instances, and Ensure and Cancel both update it. Ensure is raised only after the inputs pass
 * validation, and the caller then reads NewFuncName, FuncBlockName and IsCreateNewFuncBlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using SolmeLin.Utility;
using SolmeLin.Core;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// NewLadderFuncDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewLadderFuncDialog : Window, IDisposable
    {
        private IInteractionFacade ifparent;

        public IInteractionFacade IFParent => ifparent;

        /// <summary>
        /// Library blocks are left out, so they never appear in the combo box and are not checked
        /// when a new block's name is tested.
        /// </summary>
        public IEnumerable<FuncBlockModel> FuncBlocks =>
            from FuncBlockModel fb in IFParent.Project.FuncBlocks where !fb.IsLibrary select fb;

        public IEnumerable<FuncModel> Funcs => from FuncModel f in IFParent.Project.Funcs select f;

        public string NewFuncName {
            get => TB_Name.Text;
            private set => TB_Name.Text = value;
        }

        /// <summary>
        /// The choice is detected by comparing the combo box text with the localized "new block"
        /// entry.
        /// </summary>
        public bool IsCreateNewFuncBlock => CB_Block.Text.Equals(Properties.Resources.ComboBox_NewFuncBlock);

        public string FuncBlockName {
            get
            {
                if (IsCreateNewFuncBlock)
                {
                    return TB_Block.Text;
                }
                else
                {
                    return CB_Block.Text;
                }
            }
        }

        /// <summary>
        /// Static, so the block chosen in one dialog is preselected the next time the dialog opens.
        /// </summary>
        private static string DefaultFuncBlock = Properties.Resources.Ladder_Building_Block;

        public event RoutedEventHandler Ensure = (a, b) => { };
        public event RoutedEventHandler Cancel = (a, b) => { };

        public NewLadderFuncDialog(IInteractionFacade _ifparent)
        {
            InitializeComponent();
            ifparent = _ifparent;

            NewFuncName = "CreateLadder";
            int suffix = 0;
            // Tries "CreateLadder" and then "CreateLadder_1", "CreateLadder_2" and so on. The
            // suffix starts at 1.
            while (Funcs.FirstOrDefault(f => f.Name.Equals(NewFuncName)) != null)
            {
                NewFuncName = String.Format("CreateLadder_{0:d}", (++suffix));
            }

            foreach(var fb in FuncBlocks)
            {
                CB_Block.Items.Add(fb.Name);
            }
            // The "new block" entry is always added last, so it is also the fallback selection.
            CB_Block.Items.Add(Properties.Resources.ComboBox_NewFuncBlock);

            if(FuncBlocks.FirstOrDefault(fb => fb.Name.Equals(DefaultFuncBlock)) == null)
            {
                DefaultFuncBlock = Properties.Resources.Ladder_Building_Block;
            }
            // Selects the remembered block when it is listed, and otherwise the final "new block"
            // entry.
            CB_Block.SelectedIndex = CB_Block.Items.Contains(DefaultFuncBlock) ?
                CB_Block.Items.IndexOf(DefaultFuncBlock) :
                CB_Block.Items.Count - 1;

            TB_Block.Text = Properties.Resources.Ladder_Building_Block;
            suffix = 0;
            // Proposes the first name, from the base name through its numbered forms "_1", "_2"
            // and so on, that no non-library block already uses.
            while (FuncBlocks.FirstOrDefault(fb => fb.Name.Equals(TB_Block.Text)) != null)
            {
                TB_Block.Text = String.Format("{0}_{1:d}", Properties.Resources.Ladder_Building_Block, (++suffix));
            }
        }

        public void Dispose()
        {
            ifparent = null;
        }

        private void CB_Block_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early when a selection change adds no item, for example when the selection
            // is cleared, so AddedItems[0] is never read on an empty list.
            if(e.AddedItems?.Count == 0)
            {
                return;
            }
            // The new-block name box and its label are visible only while the "new block" entry is
            // selected.
            TL_Block.Visibility =
                TB_Block.Visibility =
                Properties.Resources.ComboBox_NewFuncBlock.Equals(e.AddedItems[0].ToString()) ? Visibility.Visible : Visibility.Hidden;
        }

        private void BT_Ensure_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order and stop at the first failure with a warning: empty input, a
            // duplicate function name, a duplicate name for a new block, and an invalid function
            // name.
            if(NewFuncName.Length == 0 || FuncBlockName.Length == 0)
            {
                IFParent.ShowWarning(Properties.Resources.Message_Input_Empty);
                return;
            }
            if(Funcs.FirstOrDefault(f => f.Name.Equals(NewFuncName)) != null)
            {
                IFParent.ShowWarning(Properties.Resources.Same_Name_Function);
                return;
            }
            if(IsCreateNewFuncBlock && FuncBlocks.FirstOrDefault(fb => fb.Name.Equals(FuncBlockName)) != null)
            {
                IFParent.ShowWarning(Properties.Resources.Same_Name_Funcblock);
                return;
            }
            var match = StringHelper.FuncName.Match(NewFuncName);
            // The match must have the length of the whole name, so a valid prefix followed by
            // other characters is rejected.
            if (!match.Success || match.Length != NewFuncName.Length)
            {
                IFParent.ShowWarning(Properties.Resources.Message_Invalid_Function_Name);
                return;
            }
            DefaultFuncBlock = FuncBlockName;
            Ensure(this, e);
        }

        private void BT_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel also stores the current block choice, so the next dialog preselects it.
            DefaultFuncBlock = FuncBlockName;
            Cancel(this, e);
        }
    }
}
