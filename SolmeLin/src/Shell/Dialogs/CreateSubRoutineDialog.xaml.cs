/*
 * Collects a new routine's name, comment, ladder type and initial network count, with each
 * property reading and writing its dialog control directly. The constructor picks a name that no
 * diagram in the parent's project already uses, sets the type to the enum default and sets the
 * count to 10. The Yes and No events only forward the button clicks, so callers subscribe to them
 * and read the properties when Yes fires.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using System.Windows.Controls.Primitives;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// CreateSubRoutineDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateSubRoutineDialog : CustomDialog, IDisposable
    {
        /// <summary>
        /// 界面外键
        /// </summary>
        private IInteractionFacade ifparent;

        /// <summary>
        /// 界面模型
        /// </summary>
        public IInteractionFacade IFParent { get { return ifparent; } }

        /// <summary>
        /// 用户输入的子程序名
        /// </summary>
        public String SubRoutineName {
            get { return TX_Name.Text; }
            set { TX_Name.Text = value; }
        }

        /// <summary>
        /// 用户输入的子程序注释
        /// </summary>
        public String SubRoutineComment {
            get { return TX_Comment.Text; }
            set { TX_Comment.Text = value; }
        }

        /// <summary>
        /// 用户选择的子程序类型
        /// </summary>
        public LadderTypes LadderType {
            // The selected index is cast straight to the enum, so the combo box items must be in
            // enum value order; with nothing selected the index is -1, which is cast as it is.
            get { return (LadderTypes)CB_Type.SelectedIndex; }
            set { CB_Type.SelectedIndex = (Int32)value; }
        }

        /// <summary>
        /// 用户输入的初始程序段数量
        /// </summary>
        public Int32 InitialNetworkCount {
            get {
                Int32 count;
                // Text that does not parse as an Int32 (empty, non-numeric or out of range) gives
                // 1; zero and negative numbers are returned unchanged.
                if (Int32.TryParse(TX_Nets.Text, out count)) {
                    return count;
                }
                return 1;
            }
            set {
                TX_Nets.Text = value.ToString();
            }
        }

        /// <summary>
        /// 点击确定按钮时触发的事件
        /// </summary>
        public event RoutedEventHandler Yes;

        /// <summary>
        /// 点击取消按钮时触发的事件
        /// </summary>
        public event RoutedEventHandler No;

        /// <summary>
        /// 构造方法，提供界面外键
        /// </summary>
        /// <param name="_ifparent">界面外表</param>
        public CreateSubRoutineDialog(IInteractionFacade _ifparent) {
            ifparent = _ifparent;
            // Must run before SubRoutineName is set, because that property writes into TX_Name.
            InitializeComponent();
            /* 确定子程序名 */
            SubRoutineName = Properties.Resources.New_Routine;
            Int32 c = 0;
            // With base name N, tries N, then N_1, N_2 and so on; if N and N_1 already exist as
            // diagram names, the result is N_2.
            while (ifparent.Project.Diagrams.FirstOrDefault(d => d.Name.Equals(SubRoutineName)) != null) {
                SubRoutineName = String.Format("{0}_{1}", Properties.Resources.New_Routine, ++c);
            }
            LadderType = default(LadderTypes);
            InitialNetworkCount = 10;
        }

        /// <summary>
        /// 销毁资源
        /// </summary>
        public void Dispose() {

        }

        /// <summary>
        /// 点击确定按钮时触发的句柄
        /// </summary>
        /// <param name="sender">触发源</param>
        /// <param name="e">触发事件</param>
        private void BN_Yes_Click(object sender, RoutedEventArgs e) {
            // With no subscriber, the click does nothing; the dialog neither closes nor reports
            // itself.
            Yes?.Invoke(this, e);
        }

        /// <summary>
        /// 点击取消按钮时触发的句柄
        /// </summary>
        /// <param name="sender">触发源</param>
        /// <param name="e">触发事件</param>
        private void BN_No_Click(object sender, RoutedEventArgs e) {
            No?.Invoke(this, e);
        }
    }
}
