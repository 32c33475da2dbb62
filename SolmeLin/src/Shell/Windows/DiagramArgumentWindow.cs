/*
 * Edits the argument list of the ladder diagram currently being edited, as a dockable panel. The
 * constructor subscribes to the parent facade's window events. When a main tab control reports an
 * edit change on a diagram tab, Core is set to that diagram, and the Core change callback
 * refreshes the buttons and the prohibit overlay. The add, remove, up and down handlers change
 * Core.Args directly, and the selection handler re-evaluates the selection-dependent buttons. For
 * the main ladder, adding and removing are disabled and the overlay is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SolmeLin.Dock.Interface;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// 呼叫子程序参数窗口
    /// </summary>
    public partial class DiagramArgumentWindow : UserControl, IDockContent, INotifyPropertyChanged, IWindow
    {
        /// <summary>
        /// 父级
        /// </summary>
        public IInteractionFacade IFParent { get { return ifparent; } }
        /// <summary>
        /// 父级
        /// </summary>
        private IInteractionFacade ifparent;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_ifparent">父级</param>
        public DiagramArgumentWindow(IInteractionFacade _ifparent)
        {
            InitializeComponent();
            ifparent = _ifparent;
            // This subscription is what keeps Core following the tab being edited; without it the
            // panel would only change when Core is set from outside.
            ifparent.PostIWindowEvent += new IWindowEventHandler(OnReceiveIWindowEvent);
        }

        /// <summary>
        /// ID
        /// </summary>
        public ushort DockID { get { return 17; } }

        /// <summary>
        /// 表头
        /// </summary>
        public string Header { get { return Properties.Resources.DiagramArgument_Header; } }

        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource Icon { get { return null; } }

        /// <summary>
        /// Registered as a dependency property so that every assignment to Core, including null,
        /// runs OnPropertyChanged_Core and refreshes the controls.
        /// </summary>
        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(LadderDiagramModel), typeof(DiagramArgumentWindow),
            new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged_Core)));
        /// <summary>
        /// 当前编辑中梯形图模型
        /// </summary>
        public LadderDiagramModel Core { get { return (LadderDiagramModel)GetValue(CoreProperty); } set { SetValue(CoreProperty, value); } }
        /// <summary>
        /// 当前编辑中梯形图模型修改后
        /// </summary>
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DiagramArgumentWindow)
                (d as DiagramArgumentWindow).OnCoreChanged(e);
        }
        /// <summary>
        /// 当前编辑中梯形图模型修改后的逻辑
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // Add and remove depend on IsMainLadder, but up and down do not, so a main ladder's
            // arguments can still be reordered if the buttons are reachable.
            BN_Add.IsEnabled = Core != null && !Core.IsMainLadder;
            BN_Remove.IsEnabled = Core != null && !Core.IsMainLadder && DG_Main.SelectedItem != null;
            BN_Up.IsEnabled = Core != null && DG_Main.SelectedItem != null && DG_Main.SelectedIndex > 0;
            // Down needs a row below the selection: with 3 arguments, index 1 gives 2 < 3
            // (enabled) and index 2 gives 3 < 3 (disabled).
            BN_Down.IsEnabled = Core != null && DG_Main.SelectedItem != null && DG_Main.SelectedIndex + 1 < Core.Args.Count();
            BD_Prohibit.Visibility = Core != null && Core.IsMainLadder ? Visibility.Visible : System.Windows.Visibility.Hidden; 
        }

        /// <summary>
        /// 窗口事件
        /// </summary>
        public event IWindowEventHandler Post;
        /// <summary>
        /// 数据变更回调事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 添加按钮点击逻辑
        /// </summary>
        private void BN_Add_Click(object sender, RoutedEventArgs e)
        {
            if (Core == null) return;
            var arg = new LadderDiagramArgument();
            int index = 0;
            // Renames the new argument until no existing name matches: if its initial name is
            // taken it tries NEW_1, then NEW_2, and so on, so a list holding the initial name and
            // NEW_1 yields NEW_2.
            while (Core.Args.FirstOrDefault(a => a.Name.Equals(arg.Name)) != null)
                arg.Name = string.Format("NEW_{0}", ++index);
            Core.Args.Add(arg);
        }

        /// <summary>
        /// 删除按钮点击逻辑
        /// </summary>
        private void BN_Remove_Click(object sender, RoutedEventArgs e)
        {
            if (Core == null) return;
            if (DG_Main.SelectedItems == null) return;
            // The selection is copied to an array first, because removing items from Args changes
            // SelectedItems while it is being enumerated.
            foreach (var arg in DG_Main.SelectedItems.Cast<LadderDiagramArgument>().ToArray())
            {
                Core.Args.Remove(arg);
            }
        }

        /// <summary>
        /// 上升按钮点击逻辑
        /// </summary>
        private void BN_Up_Click(object sender, RoutedEventArgs e)
        {
            if (Core == null) return;
            var temp = DG_Main.SelectedIndex;
            // The range starts one row above the selection and spans two rows; for selected index
            // 3 this calls ReverseArgs(2, 2) and then selects row 2.
            Core.ReverseArgs(temp - 1, 2);
            DG_Main.SelectedIndex = temp - 1;
        }

        /// <summary>
        /// 下降按钮点击逻辑
        /// </summary>
        private void BN_Down_Click(object sender, RoutedEventArgs e)
        {
            if (Core == null) return;
            var temp = DG_Main.SelectedIndex;
            // The range starts at the selection and spans two rows; for selected index 3 this
            // calls ReverseArgs(3, 2) and then selects row 4.
            Core.ReverseArgs(temp, 2);
            DG_Main.SelectedIndex = temp + 1;
        }

        /// <summary>
        /// 参数选择变更逻辑
        /// </summary>
        private void DG_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Repeats the selection-dependent rules from OnCoreChanged; the add button is left
            // alone because it does not depend on the selection.
            BN_Remove.IsEnabled = Core != null && !Core.IsMainLadder && DG_Main.SelectedItem != null;
            BN_Up.IsEnabled = Core != null && DG_Main.SelectedItem != null && DG_Main.SelectedIndex > 0;
            BN_Down.IsEnabled = Core != null && DG_Main.SelectedItem != null && DG_Main.SelectedIndex + 1 < Core.Args.Count();
        }

        /// <summary>
        /// 响应UI接口事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件数据</param>
        private void OnReceiveIWindowEvent(IWindow sender, IWindowEventArgs e)
        {
            // Only edit-change actions from the main tab control on diagram tabs matter. If the
            // tab's diagram is not a LadderDiagramModel, the cast gives null and all buttons are
            // disabled.
            if (sender is IMainTabControl && e is MainTabControlEventArgs)
            {
                var e_act = (MainTabControlEventArgs)e;
                if (e_act.Action == TabAction.EditChanged && e_act.Tab is IMainTabDiagramItem)
                    Core = ((IMainTabDiagramItem)e_act.Tab).Diagram as LadderDiagramModel;
            }
        }
    }
}
