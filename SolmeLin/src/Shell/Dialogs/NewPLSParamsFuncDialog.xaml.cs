/*
 * Lets the user name a new parameter-setting function for a given LadderUnitModel type and choose
 * the function block that holds it: either an existing non-library block or a new one. The
 * constructor suggests a function name and a new block name, each made unique with a numeric
 * suffix. It lists the existing blocks followed by a final "new block" entry and preselects the
 * block remembered in the static DefaultFuncBlock. Choosing the "new block" entry shows the
 * block-name text box. Confirming validates the input and stores the chosen block for the next
 * dialog; cancelling also stores it. Both then raise their event for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// NewPLSParamsFuncDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewPLSParamsFuncDialog : Window, IDisposable
    {
        /// <summary>
        /// 父级界面模型，仅可读
        /// </summary>
        private IInteractionFacade ifparent;
        public IInteractionFacade IFParent { get { return ifparent; } }

        /// <summary>
        /// No.21 新增用户函数的函数块
        /// </summary>
        private static String DefaultFuncBlock = Properties.Resources.New_FuncBlock;

        /// <summary>
        /// 上下文函数块
        /// </summary>
        public IEnumerable<FuncBlockModel> FuncBlocks {
            get {
                // Library blocks are excluded both from the list and from the duplicate checks;
                // Cast throws if an item is not a FuncBlockModel.
                return IFParent.Project.FuncBlocks.Cast<FuncBlockModel>().Where(
                    fb => !fb.IsLibrary);
            }
        }

        /// <summary>
        /// 工程全部函数
        /// </summary>
        public IEnumerable<FuncModel> Funcs {
            get { return IFParent.Project.Funcs.Cast<FuncModel>(); }
        }

        /// <summary>
        /// PLS类型
        /// </summary>
        private LadderUnitModel.Types type;

        /// <summary>
        /// PLS类型，仅可读
        /// </summary>
        public LadderUnitModel.Types Type { get { return type; } }

        /// <summary>
        /// 新建函数名
        /// </summary>
        public String NewFuncName {
            get { return TB_Name.Text; }
            private set { TB_Name.Text = value; }
        }

        /// <summary>
        /// 是否创建新函数块
        /// </summary>
        public Boolean IsCreateNewFuncBlock { get { return Properties.Resources.ComboBox_NewFuncBlock.Equals(CB_Block.Text); } }

        /// <summary>
        /// 新建/指定函数名，仅可读属性
        /// </summary>
        public String FuncBlockName { get { return IsCreateNewFuncBlock ? TB_Block.Text : CB_Block.Text; } }

        /// <summary>
        /// 新建函数窗口构造方法
        /// </summary>
        /// <param name="_ifparent">父级界面</param>
        /// <param name="_type">PLS类型</param>
        public NewPLSParamsFuncDialog(IInteractionFacade _ifparent, LadderUnitModel.Types _type) {
            // Runs first because the steps below write to TB_Name, CB_Block and TB_Block.
            InitializeComponent();
            this.ifparent = _ifparent;
            this.type = _type;

            /* 设置新建函数默认名称 */
            NewFuncName = String.Format("Set{0:s}Params", LadderUnitModel.Formats[(Int32)type].Name);
            int c = 0;
            // Produces SetXParams, then SetXParams_1, SetXParams_2 and so on, where X is the
            // type's format name, until no function in the project has that name.
            while (Funcs.FirstOrDefault(f => f.Name.Equals(NewFuncName)) != null){
                NewFuncName = String.Format("Set{0:s}Params_{1:d}", LadderUnitModel.Formats[(Int32)type].Name, ++c);
            }

            /* 添加函数块以供选择 */
            foreach (var fb in FuncBlocks) {
                CB_Block.Items.Add(fb.Name);
            }

            /* 添加 新建函数块 */
            CB_Block.Items.Add(Properties.Resources.ComboBox_NewFuncBlock);

            /* 若默认函数块已经不存在了，选择 “新建函数块” */
            if (FuncBlocks.FirstOrDefault(fb => fb.Name.Equals(DefaultFuncBlock)) == null) {
                // A remembered block that is gone is replaced by the resource default; if that
                // block is absent too, the selection below falls to the last item, the "new block"
                // entry.
                DefaultFuncBlock = Properties.Resources.New_FuncBlock;
            }

            /* 设置默认项 */
            CB_Block.SelectedIndex = CB_Block.Items.Contains(DefaultFuncBlock) ? 
                CB_Block.Items.IndexOf(DefaultFuncBlock) : CB_Block.Items.Count - 1;

            /* 设置默认建议函数块名 */
            TB_Block.Text = Properties.Resources.Pulse_Params_Setting;
            // The suggested block name only has to differ from non-library blocks, using the same
            // _1, _2 suffix scheme.
            c = 0;
            while (FuncBlocks.FirstOrDefault(fb => fb.Name.Equals(TB_Block.Text)) != null) {
                TB_Block.Text = String.Format("{0}_{1:d}", Properties.Resources.Pulse_Params_Setting, ++c);
            }
        }

        /// <summary>
        /// 销毁资源
        /// </summary>
        public void Dispose() {
            this.ifparent = null;
        }

        /// <summary>
        /// 函数块选择框选项更改事件
        /// </summary>
        /// <param name="sender">触发源</param>
        /// <param name="e">更改事件</param>
        private void CB_Block_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            /* 切换时隐藏或调出输入文本框 */
            if (e.AddedItems?.Count != 0) {
                // Label and text box appear only for the "new block" entry; Hidden still keeps
                // their layout space.
                TL_Block.Visibility = TB_Block.Visibility = Properties.Resources.ComboBox_NewFuncBlock.Equals(e.AddedItems[0].ToString()) ?
                    Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// 点击“确定”时触发事件
        /// </summary>
        public event RoutedEventHandler Ensure = (a, b) => { };

        /// <summary>
        /// 点击“取消”时触发事件
        /// </summary>
        public event RoutedEventHandler Cancel = (a, b) => { };

        /// <summary>
        /// 点击“确定”时触发句柄
        /// </summary>
        /// <param name="sender">触发源</param>
        /// <param name="e">触发事件</param>
        private void BT_Ensure_Click(object sender, RoutedEventArgs e) {
            /* 检验重名以及格式 */
            if (Funcs.FirstOrDefault(f => f.Name.Equals(NewFuncName)) != null) {
                // The checks run in order: duplicate function name, empty block name, duplicate
                // new block name, then name format. The first failure warns and returns without
                // raising Ensure, so the dialog stays open.
                ifparent.ShowWarning(Properties.Resources.Same_Name_Function);
                return;
            }

            // For an existing block the name is the combo box text, so in practice only a blank
            // new-block name reaches this warning.
            if (FuncBlockName == String.Empty) {
                ifparent.ShowWarning(Properties.Resources.Invalid_Funcblock_Name);
                return;
            }

            // Duplicates matter only when creating a block; an existing block is picked from the
            // list, so its name is meant to match.
            if (IsCreateNewFuncBlock && FuncBlocks.FirstOrDefault(fb => fb.Name.Equals(FuncBlockName)) != null) {
                ifparent.ShowWarning(Properties.Resources.Same_Name_Funcblock);
                return;
            }

            Match mh = StringHelper.FuncName.Match(NewFuncName);
            // A match whose length equals the name's length covers the whole name. If the pattern
            // matches only "ab" in "ab-c", the length is 2 against 4, and the name is rejected.
            if (!(mh.Success && mh.Length == NewFuncName.Length)) {
                ifparent.ShowWarning(Properties.Resources.Message_Invalid_Function_Name);
                return;
            }

            // The field is static, so the next dialog preselects this block. If the block is a new
            // name that never gets created, the constructor check resets it.
            DefaultFuncBlock = FuncBlockName;
            // The empty default handler means the event is never null.
            Ensure(this, e);
        }

        /// <summary>
        /// 点击“取消”时触发句柄
        /// </summary>
        /// <param name="sender">触发源</param>
        /// <param name="e">触发事件</param>
        private void BT_Cancel_Click(object sender, RoutedEventArgs e) {
            // The choice is stored even when it is blank or invalid; the next constructor's
            // existence check then falls back to the default.
            DefaultFuncBlock = FuncBlockName;
            Cancel(this, e);
        }
    }
}
