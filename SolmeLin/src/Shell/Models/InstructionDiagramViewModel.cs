/*
 * Shows an InstructionDiagramModel as a list box of rows: one title row per network, followed,
 * when the network is expanded, by either a single status row or one row per instruction. Setting
 * Core subscribes to the model's change events and rebuilds the rows through Update, which
 * disposes the old rows and raises PropertyChanged for Items. Selecting a single row navigates the
 * interaction facade to the element behind it, while the public Navigate selects a row from
 * outside; the isnavigatable flag stops these two paths from calling each other back. Keyboard,
 * mouse and focus handlers drive selection, expanding, refreshing and the property dialog.
 */
namespace SolmeLin.Shell.Models
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using SolmeLin.Core.Models;
    using SolmeLin.Utility;

    /// <summary>
    /// 指令表视图交互逻辑
    /// </summary>
    public partial class InstructionDiagramViewModel : UserControl, IViewModel, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// 核心功能块
        /// </summary>
        InstructionDiagramModel core;

        /// <summary>
        /// 是否跳转到目的语句
        /// </summary>
        bool isnavigatable = true;

        /// <summary>
        /// 指令表项目
        /// </summary>
        List<InstructionRowQuickInfo> items;

        /// <summary>
        /// 是否受用户聚焦
        /// </summary>
        bool isuserfocused = false;

        /// <summary>
        /// 聚焦是否被客户改变
        /// </summary>
        bool isfocusinnerchanged = false;

        /// <summary>
        /// 指令表视图构造函数
        /// </summary>
        /// <param name="_core">核心功能块</param>
        public InstructionDiagramViewModel(InstructionDiagramModel _core)
        {
            // DataContext is the control itself, so the XAML bindings read Items and the other
            // properties here; the Core setter then attaches to the model and builds the first
            // rows.
            InitializeComponent();
            this.DataContext = this;
            this.Core = _core;
        }

        /// <summary>
        /// 销毁此对象
        /// </summary>
        public void Dispose()   // 销毁变量
        {
            // Going through the setter detaches the handlers from the model and clears its View
            // link.
            this.Core = null;

            if(items != null)
            {
                // The null-conditional call tolerates null entries; rows are disposed before the
                // list is dropped.
                foreach(InstructionRowQuickInfo info in items)
                {
                    info?.Dispose();
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Items"));
                items = null;
            }
        }

        #region 绑定属性
        /// <summary>
        /// 属性变化事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 核心功能块
        /// </summary>
        public InstructionDiagramModel Core
        { 
            get { return core; }
            set
            {
                // Assigning the same model again does nothing, so handlers are never attached
                // twice.
                if (core == value)
                    return;

                InstructionDiagramModel oldCore = core;

                core = value;

                if (oldCore != null)
                {
                    // The old model is detached from all three events and its View link is
                    // cleared, so it no longer points at this control.
                    oldCore.PropertyChanged -= OnCorePropertyChanged;
                    oldCore.ViewPropertyChanged -= OnCorePropertyChanged;
                    oldCore.ChildrenChanged -= OnCoreChildrenChanged;
                    if (oldCore.View != null)
                        oldCore.View = null;
                }

                if (core != null)
                {
                    // PropertyChanged and ViewPropertyChanged share one handler, which reacts only
                    // to IsCommentMode.
                    core.PropertyChanged += OnCorePropertyChanged;
                    core.ViewPropertyChanged += OnCorePropertyChanged;
                    core.ChildrenChanged += OnCoreChildrenChanged;
                    // The View link is assigned only when it differs, then the rows are rebuilt
                    // for the new model. Setting Core to null leaves the current rows as they are.
                    if (core.View != this)
                        core.View = this;
                    Update();                   
                }
            }
        }

        /// <summary>
        /// 交互层
        /// </summary>
        IInteractionFacade IFParent
        {
            // Any missing link in the chain yields null.
            get { return core?.Parent?.Parent?.IFParent; }
        }

        /// <summary>
        /// 核心对象
        /// </summary>
        IModel IViewModel.Core
        {
            get { return core; }
            set { Core = (InstructionDiagramModel)value; }
        }

        /// <summary>
        /// 核心对象属性变化事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="args">参数</param>
        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsCommentMode")
                Update();
        }

        /// <summary>
        /// 核心对象子对象变化事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="args">参数</param>
        private void OnCoreChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Child changes rebuild the rows only when the model has a parent that is not
            // executing; changes made while it executes show only after some later Update.
            if(Core?.Parent != null && !Core.Parent.IsExecuting)
                Update();
        }

        /// <summary>
        /// 父窗体
        /// </summary>
        public IViewModel ViewParent
        {
            get { return core?.Parent.Parent.View; }
        }

        /// <summary>
        /// 父窗体（显式定义）
        /// </summary>
        IViewModel IViewModel.ViewParent
        {
            get { return this.ViewParent; }
        }

        /// <summary>
        /// 梯形图模式
        /// </summary>
        public LadderModes LadderMode
        {
            get { return core.LadderMode; }
        }

        /// <summary>
        /// 是否为注释模式
        /// </summary>
        public bool IsCommentMode
        {
            get{ return core.IsCommentMode;}
        }

        /// <summary>
        /// 指令表项目
        /// </summary>
        public IList<InstructionRowQuickInfo> Items
        {
            get { return items; }
        }

        /// <summary>
        /// 当前指令
        /// </summary>
        public InstructionRowQuickInfo SelectedItem
        {
            get
            {
                // Null when nothing is selected or the selected object is not a row info.
                if (LB_Main.SelectedItem is InstructionRowQuickInfo)
                    return (InstructionRowQuickInfo)LB_Main.SelectedItem;
                else
                    return null;
            }
            set
            {
                LB_Main.SelectedItem = value;
            }
        }

        /// <summary>
        /// 当前指令id
        /// </summary>
        public int SelectedIndex
        {
            get { return LB_Main.SelectedIndex; }
            set { LB_Main.SelectedIndex = value; }
        }
        #endregion

        /// <summary>
        /// 修改指令表
        /// </summary>
        public void Update()
        {
            // The old rows are disposed before being replaced; with no core the list stays null.
            if(items != null)
            {
                foreach(InstructionRowQuickInfo info in items)
                {
                    info.Dispose();
                }
                items = null;
            }

            if (core == null)
                return;

            items = new List<InstructionRowQuickInfo>();

            // Example: two networks, the first expanded with three instructions and no flag set,
            // the second collapsed, give five rows: title, three instruction rows, title.
            foreach (InstructionNetworkModel network in Core.Children)
            {
                items.Add(new InstructionRowQuickInfo(network, InstructionRowQuickInfo.Types.Title));

                if (network.IsExpand)
                {
                    // For an expanded network the checks go in the order masked, modified,
                    // invalid; the first that holds adds one status row in place of the
                    // instructions.
                    if (network.IsMasked)
                    {
                        items.Add(new InstructionRowQuickInfo(network, InstructionRowQuickInfo.Types.Masked));
                    }
                    else if (network.IsModified)
                    {
                        items.Add(new InstructionRowQuickInfo(network, InstructionRowQuickInfo.Types.Update));
                    }
                    else if (network.Invalid)
                    {
                        items.Add(new InstructionRowQuickInfo(network, InstructionRowQuickInfo.Types.Error));
                    }
                    else
                    {
                        for (int i = 0; i < network.Insts.Count; i++)
                        {
                            // Each instruction row carries its index into the network's Insts.
                            items.Add(new InstructionRowQuickInfo(network, InstructionRowQuickInfo.Types.Instruction, i));
                        }
                    }
                }
            }

            // items is a new list on every rebuild, so bindings re-read it on this notification.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Items"));
        }

        /// <summary>
        /// 是否允许指令命令
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Undo)
            {
                // Comparing with true turns a missing core or parent into false, disabling the
                // command; commands other than Undo and Redo leave CanExecute unchanged.
                e.CanExecute = this.Core?.Parent?.CanUndo == true;
            }
            if (e.Command == ApplicationCommands.Redo)
            {
                e.CanExecute = this.Core?.Parent?.CanRedo == true;
            }
        }

        /// <summary>
        /// 指令命令的执行操作
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Undo and Redo are forwarded to the parent model; nothing happens when there is no
            // core or parent.
            if (e.Command == ApplicationCommands.Undo)
            {
                this.Core?.Parent?.Undo();
            }
            if (e.Command == ApplicationCommands.Redo)
            {
                this.Core?.Parent?.Redo();
            }
        }

        /// <summary>
        /// 在控件树中往上获取指令页
        /// </summary>
        /// <param name="obj">控件根节点</param>
        /// <returns>指令页</returns>
        private InstructionRowQuickInfo _GetItem(object obj)
        {
            // Climbs the logical Parent chain from the clicked element to the enclosing
            // InstructionRowQuickView and returns its Info; the climb stops when a parent is not a
            // FrameworkElement, and null is returned if no row view was reached.
            if(obj is FrameworkElement)
            {
                FrameworkElement fe = (FrameworkElement)obj;
                while(!(fe is InstructionRowQuickView) && fe.Parent is FrameworkElement)
                {
                    fe = (FrameworkElement)fe.Parent;
                }
                if(fe is InstructionRowQuickView)
                {
                    return ((InstructionRowQuickView)fe).Info;
                }
            }
            return null;
        }

        /// <summary>
        /// 获得焦点时的操作
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Focus given to the control is passed on to the list box, so key presses reach
            // LB_Main_PreviewKeyDown.
            LB_Main.Focus();
            Keyboard.Focus(LB_Main);
        }

        /// <summary>
        /// 指令选择改变时的操作
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void LB_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // Each row's IsSelected flag follows the list box selection: added rows are set,
                // removed rows cleared.
                if (e.AddedItems != null)
                {
                    foreach (object item in e.AddedItems)
                    {
                        ((InstructionRowQuickInfo)item).IsSelected = true;
                    }
                }
                if (e.RemovedItems != null)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        ((InstructionRowQuickInfo)item).IsSelected = false;
                    }
                }
            }

            // Only a single newly selected row navigates, and only while isnavigatable is set; a
            // selection made by Navigate arrives here with the flag cleared, so it does not
            // navigate back out.
            if (e.AddedItems != null && e.AddedItems.Count == 1 && isnavigatable)
            {
                InstructionRowQuickInfo info = (InstructionRowQuickInfo)e.AddedItems[0];

                
                FBDValueModel fbdvalue = info.Inst?.Inst?.FBDValue;
                LadderUnitModel prototype = info.Inst?.Inst?.ProtoType;

                // An FBD value takes precedence over the prototype. The flag is cleared around the
                // call so that, if the facade's navigation calls this view's Navigate, that call
                // returns at once instead of looping.
                if (fbdvalue != null)
                {
                    isnavigatable = false;
                    IFParent.Navigate(fbdvalue.Parent?.Core);
                    isnavigatable = true;
                }
                else if(prototype != null)
                {
                    isnavigatable = false;
                    IFParent.Navigate(prototype);
                    isnavigatable = true;
                }
            }

            return;
        }

        /// <summary>
        /// 跳转到这个指令
        /// </summary>
        /// <param name="item">此指令</param>
        public void Navigate(InstructionRowQuickInfo item)
        {
            // Returns at once while a navigation is in progress. Clearing the flag around
            // _Navigate makes the SelectionChanged event raised by setting SelectedItem skip its
            // own navigation to the facade.
            if (!isnavigatable)
                return;

            isnavigatable = false;

            _Navigate(item);

            isnavigatable = true;
        }

        /// <summary>
        /// 跳转到这个指令（静默函数）
        /// </summary>
        /// <param name="item">此指令</param>
        private void _Navigate(InstructionRowQuickInfo item)
        {
            {
                this.SelectedItem = item;
                LB_Main.ScrollIntoView(item);
            }
        }

        /// <summary>
        /// 预览指令表按下键时的操作
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void LB_Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down are always marked handled, so the list box's own arrow-key movement
            // never runs; the move happens here only when a row is selected.
            int index = this.SelectedIndex;
            
            switch (e.Key)
            {
                case Key.Up:
                    {
                        e.Handled = true;
                        if (index >= 0 && index < items.Count())
                        {
                            // Steps past rows whose IsSelectable is false; if the start of the
                            // list is reached first, the selection stays. Example: with row 3
                            // selected and row 2 not selectable, Up selects row 1. Since _Navigate
                            // is called directly, isnavigatable stays set and SelectionChanged
                            // navigates to the new row's element.
                            do --index; while (index >= 0 && index < items.Count() && !items[index].IsSelectable);
                            if (index >= 0 && index < items.Count())
                            {
                                _Navigate(items[index]);
                            }
                        }
                        break;
                    }
                case Key.Down:
                    {
                        e.Handled = true;
                        if (index >= 0 && index < items.Count())
                        {
                            // Same walk toward the end of the list.
                            do ++index; while (index >= 0 && index < items.Count() && !items[index].IsSelectable);
                            if (index >= 0 && index < items.Count())
                            {
                                _Navigate(items[index]);
                            }
                        }
                        break;
                    }
                case Key.Enter:
                    {
                        // Enter opens the property dialog of the selected row's prototype element,
                        // when it has one.
                        e.Handled = true;
                        // 显示属性窗口
                        if (SelectedItem?.Inst?.Inst?.ProtoType != null)
                        {
                            IFParent.ShowElementPropertyDialog(SelectedItem.Inst.Inst.ProtoType);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 预览鼠标左击时的操作
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void LB_Main_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks outside any row, or on a row without a network, are left to the list box.
            InstructionRowQuickInfo info = _GetItem(e.OriginalSource);
            if (info == null || info.Parent == null)
                return;
            switch (info.Type)
            {
                case InstructionRowQuickInfo.Types.Title:
                    {
                        // A click on a title is consumed and clears the selection, so titles are
                        // not selected by the mouse; a double click, or a click in the expand
                        // area, toggles the network and rebuilds the rows.
                        e.Handled = true;
                        this.SelectedItem = null;
                        if (e.ClickCount > 1 || info.IsMouseInExpand)
                        {
                            info.Parent.IsExpand = !info.Parent.IsExpand;
                            Update();
                        }
                        break;
                    }
                case InstructionRowQuickInfo.Types.Instruction:
                    {
                        // Instruction clicks are not marked handled, so the list box still selects
                        // the row; a double click also opens the property dialog.
                        if(e.ClickCount > 1)
                        {
                            // 显示属性窗口
                            if (info?.Inst?.Inst?.ProtoType != null)
                            {
                                IFParent.ShowElementPropertyDialog(info.Inst.Inst.ProtoType);
                            }
                        }
                        break;
                    }
                case InstructionRowQuickInfo.Types.Update:
                    {
                        // Clicking a status row for a modified network asks the network to update,
                        // then rebuilds so that row is replaced by whatever the refreshed network
                        // yields. Masked and error rows fall through unhandled.
                        e.Handled = true;
                        info.Parent?.Update();
                        Update();
                        break;
                    }
            }
        }

        /// <summary>
        /// 界面是否受用户聚焦
        /// </summary>
        public bool IsUserFocused
        {
            get { return isuserfocused; }
        }

        /// <summary>
        /// 指令表视图获得聚焦时的操作
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void LB_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            // The flag is set by LB_Main_LostFocus when focus moved to an element inside this
            // control; the next GotFocus only consumes it and leaves isuserfocused as it was.
            if(isfocusinnerchanged)
            {
                isfocusinnerchanged = false;
                return;
            }
            // Focus really came back: mark it and ask the drawer of each selected row to update.
            isuserfocused = true;
            if(LB_Main.SelectedItems != null )
            {
                foreach(object item in LB_Main.SelectedItems)
                {
                    ((InstructionRowQuickInfo)item)?.View?.Drawer?.Update();
                }
            }
        }

        /// <summary>
        /// 指令表视图失去聚焦时的操作
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void LB_Main_LostFocus(object sender, RoutedEventArgs e)
        {
            // Without a main window the focus state is left unchanged.
            if (!(IFParent?.MainWindow is DependencyObject))
                return;
            // Focus that landed on an element inside this control does not count as leaving:
            // isuserfocused stays set and the next GotFocus is ignored.
            IInputElement innerfocus = FocusManager.GetFocusedElement(IFParent?.MainWindow as DependencyObject);
            if (innerfocus is DependencyObject && this.IsAncestorOf(innerfocus as DependencyObject))
            {
                isfocusinnerchanged = true;
                return;
            }
            // Focus left the control: clear the flag and update the drawers of the selected rows.
            isuserfocused = false;
            if (LB_Main.SelectedItems != null)
            {
                foreach (object item in LB_Main.SelectedItems)
                {
                    ((InstructionRowQuickInfo)item)?.View?.Drawer?.Update();
                }
            }
        }
    }
}
