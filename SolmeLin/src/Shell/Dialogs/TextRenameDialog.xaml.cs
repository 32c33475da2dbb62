using System;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// TextRenameDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TextRenameDialog : Window, IDisposable
    {
        /// <summary>
        /// 在任务集中元素界面里的上下文模型
        /// </summary>
        private FuncBlockViewModel parent;

        /// <summary>
        /// 在任务集中元素界面里的上下文模型
        /// </summary>
        public FuncBlockViewModel Parent { get { return parent; } }

        /// <summary>
        /// 对话框点确定后触发的事件
        /// </summary>
        public event RoutedEventHandler Ensure = (a, b) => { };

        /// <summary>
        /// 对话框点取消后触发的事件
        /// </summary>
        public event RoutedEventHandler Cancel = (a, b) => { };

        /// <summary>
        /// 重命名对话框构造方法
        /// </summary>
        /// <param name="_parent">上下文视图模型</param>
        /// <param name="_name">文本旧名</param>
        public TextRenameDialog(FuncBlockViewModel _parent, String _name) {
            InitializeComponent();
            this.parent = _parent;
            // Both boxes start with the old name, so clicking OK without editing raises Ensure
            // with an unchanged name.
            this.TB_OldName.Text = _name;
            this.TB_NewName.Text = _name;
        }

        /// <summary>
        /// 销毁资源
        /// </summary>
        public void Dispose() {
            // After this, IFParent returns null because it reads through parent.
            this.parent = null;
        }

        /// <summary>
        /// 上下文界面模型
        /// </summary>
        public IInteractionFacade IFParent { get { return parent?.IFParent; } }

        /// <summary>
        /// 文本旧名，仅可读
        /// </summary>
        public String OldName { get { return TB_OldName.Text; } }

        /// <summary>
        /// 文本新名
        /// </summary>
        public String NewName { get { return TB_NewName.Text; } }

        /// <summary>
        /// 点击“确定”时触发的句柄
        /// </summary>
        /// <param name="sender">触发源</param>
        /// <param name="e">触发事件</param>
        private void OnEnsureButtonClicked(object sender, RoutedEventArgs e) {
            // Only the empty name is rejected here; uniqueness and format are left to the Ensure
            // handler.
            if (NewName.Length <= 0) {
                // The null-conditional skips the message once Dispose has cleared the parent, but
                // the return still blocks Ensure.
                IFParent?.ShowError(Properties.Resources.Text_NewName_CannotBeEmpty);
                return;
            }
            Ensure(this, e);
        }
        
        /// <summary>
        /// 点击“取消”时触发的句柄
        /// </summary>
        /// <param name="sender">触发源</param>
        /// <param name="e">触发事件</param>
        private void OnCancelButtonClicked(object sender, RoutedEventArgs e) {
            Cancel(this, e);
        }
    }
}
