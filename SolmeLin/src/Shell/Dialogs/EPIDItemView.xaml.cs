/*
 * Shows and edits one EPIDItem supplied through the Core dependency property. When Core changes,
 * the view detaches from the old item and attaches to the new one, setting the item's View
 * back-reference and subscribing to its PropertyChanged, then refreshes the argument-range label,
 * the IsEdit flag and a trigger row. Later item changes reach the view through
 * OnCorePropertyChanged. Show selects which single panel is visible by collapsing the previous
 * panel and revealing the new one. The click handlers relocate the argument block to a free D
 * range, or open self-tuning only while the ladder is in run-monitor mode.
 */
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// EPIDItemView.xaml 的交互逻辑
    /// </summary>
    public partial class EPIDItemView : UserControl
    {
        #region Fields
        #endregion

        #region Constructors
        public EPIDItemView()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods --> Get/Set
        #region Prop: Core
        /// <summary>
        /// 内核数据
        /// </summary>
        public EPIDItem Core
        {
            get { return (EPIDItem)GetValue(CoreProperty); }
            set { _SetCore(value); }
        }
        /// <summary>
        /// IsFreezed stays true for the whole SetValue call, so OnCoreChanged runs while the
        /// incoming item is frozen, and it is cleared afterwards. Only the CLR setter goes through
        /// here; a binding or direct SetValue on CoreProperty skips the freeze.
        /// </summary>
        protected void _SetCore(EPIDItem value)
        {
            if (value != null)
                value.IsFreezed = true;
            SetValue(CoreProperty, value);
            if (value != null)
                value.IsFreezed = false;
        }
        /// <summary>
        /// The static WPF callback only forwards to the instance's virtual handler, so subclasses
        /// can override the reaction.
        /// </summary>
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDItemView)
                (d as EPIDItemView).OnCoreChanged(e);
        }
        /// <summary>
        /// The old item is detached before the new one is attached; without unsubscribing, a
        /// replaced item would keep raising into this view and keep pointing its View at it.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // 取消订阅事件
            if (e.OldValue is EPIDItem)
            {
                var old = e.OldValue as EPIDItem;
                old.View = null;
                old.PropertyChanged -= OnCorePropertyChanged;
            }
            // 订阅事件
            if (e.NewValue is EPIDItem)
            {
                var newone = e.NewValue as EPIDItem;
                newone.View = this;
                newone.PropertyChanged += OnCorePropertyChanged;
            }
            // 刷新显示
            if (Core != null)
            {
                // The block is 50 words, so the last address is ArgStart + 49; for example,
                // ArgStart 100 gives 149.
                TL_ArgLast.Text = string.Format(Properties.Resources.EPID_MemoryAttribute_WordsFormat, 50, Core.ArgStart + 49);
                // IsEdit is true only when the parent ladder is in EDIT mode; its setter is
                // protected, so this is where it is kept in sync.
                IsEdit = Core.Parent.LadderMode == LadderModes.EDIT;
                // A 24-pixel row is shown for trigger output types and collapsed to zero height
                // otherwise.
                RD_S2.Height = new GridLength(Core.OutputType.IsTrigger ?
                    24 : 0, GridUnitType.Pixel);
            }
        }
        #endregion
        #region Prop: Show
        /// <summary>
        /// 显示模块选项
        /// </summary>
        public Enum_EPIDItemShow Show
        {
            get { return (Enum_EPIDItemShow)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }
        private static void OnPropertyChanged_Show(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDItemView)
                (d as EPIDItemView).OnShowChanged(e);
        }
        /// <summary>
        /// Show values of None or of an unrecognised value map to no element, so the old panel is
        /// hidden and nothing else becomes visible.
        /// </summary>
        protected virtual void OnShowChanged(DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement tFE = null;
            // 原FrameworkElement： 不可见
            if (e.OldValue is Enum_EPIDItemShow)
                if ((tFE = GetShowFE((Enum_EPIDItemShow)e.OldValue)) != null)
                    tFE.Visibility = Visibility.Collapsed;
            // 新FrameworkElement： 可见
            if (e.NewValue is Enum_EPIDItemShow)
                if ((tFE = GetShowFE((Enum_EPIDItemShow)e.NewValue)) != null)
                    tFE.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 获取对应的模块可视化元素
        /// </summary>
        /// <param name="e">选项</param>
        /// <returns>对应的可视化元素</returns>
        protected FrameworkElement GetShowFE(Enum_EPIDItemShow e)
        {
            // Each option maps to one named panel from the XAML.
            switch (e)
            {
                case Enum_EPIDItemShow.None:
                    return null;
                case Enum_EPIDItemShow.Base:
                    return CV_Base;
                case Enum_EPIDItemShow.Argument:
                    return CV_Argument;
                case Enum_EPIDItemShow.Round:
                    return CV_Round;
                case Enum_EPIDItemShow.Self:
                    return CV_Self;
                case Enum_EPIDItemShow.ArgStart:
                    return CV_ArgStart;
                default:
                    return null;
            }

        }
        #endregion
        #region Prop: IsEdit
        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEdit
        {
            get { return (bool)GetValue(IsEditProperty); }
            protected set { SetValue(IsEditProperty, value); }
        }
        private static void OnPropertyChanged_IsEdit(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDItemView)
                (d as EPIDItemView).OnIsEditChanged(e);
        }
        /// <summary>
        /// Empty hook for subclasses; IsEdit changes do nothing here.
        /// </summary>
        protected virtual void OnIsEditChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Keeps the label and trigger row current while the bound item is edited; changes to Name
        /// and to other properties need no refresh.
        /// </summary>
        private void OnCorePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    break;
                case "ArgStart":
                    // Same ArgStart + 49 arithmetic as in OnCoreChanged.
                    TL_ArgLast.Text = string.Format(" - D{0}（50个单字）", Core.ArgStart + 49);
                    break;
                case "OutputType":
                    RD_S2.Height = new GridLength(Core.OutputType.IsTrigger ?
                        24 : 0, GridUnitType.Pixel);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Methods --> Events
        /// <summary>
        /// Moves the 50 argument words to the lowest D address where they overlap no other
        /// loop's arguments and no loop's target, measure or D output (two words each).
        /// </summary>
        private void BN_Suggest_Click(object sender, RoutedEventArgs e)
        {
            // Intervals are half-open [start, end). The current item's own argument block is left
            // out, so it may stay where it is, but its own target, measure and output still count.
            var used = new List<Tuple<int, int>>();
            foreach (EPIDItem item in Core.Parent.Items)
            {
                if (item != Core)
                    used.Add(Tuple.Create(item.ArgStart, item.ArgStart + 50));
                used.Add(Tuple.Create(item.Target, item.Target + 2));
                used.Add(Tuple.Create(item.Measure, item.Measure + 2));
                if (item.OutputType.E == Enum_EPIDOutputType.D)
                    used.Add(Tuple.Create(item.OutputAddr, item.OutputAddr + 2));
            }
            var range = Core.Parent.IFParent.Project.PLCDevice.DRange;
            int start = (int)range.Start;
            // Each step jumps past the first clashing interval and searches again until nothing
            // overlaps [start, start + 50). start strictly increases, so the loop ends. Example: a
            // range starting at 0 with used [0,2) and [10,60) moves start from 0 to 2, then to 60.
            for (var clash = used.FirstOrDefault(u => u.Item1 < start + 50 && start < u.Item2); clash != null;
                clash = used.FirstOrDefault(u => u.Item1 < start + 50 && start < u.Item2))
                start = clash.Item2;
            // If the first gap found would run past the end of the device's D range, the user is
            // told and ArgStart is left unchanged.
            if (start + 50 > range.End)
            {
                Core.Parent.IFParent.ShowInfo("没有可用的参数区。");
                return;
            }
            Core.ArgStart = start;
        }
        private void BN_SelfStart_Click(object sender, RoutedEventArgs e)
        {
            // Self-tuning reads live values, so outside run-monitor mode the user only gets a
            // message.
            if (this.Core.Parent.LadderMode != LadderModes.RUN_MONITOR)
            {
                this.Core.Parent.IFParent.ShowInfo("该功能仅在监视模式下有效。");
                return;
            }
            else
                this.Core.Parent.ValueManager.OpenSelfTuning(this.Core.Parent);
        }
        #endregion

        #region Dependency Properties
        // Using a DependencyProperty as the backing store for Core.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(EPIDItem), typeof(EPIDItemView), new PropertyMetadata(null, OnPropertyChanged_Core));
        // Using a DependencyProperty as the backing store for Show.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShowProperty =
            DependencyProperty.Register("Show", typeof(Enum_EPIDItemShow), typeof(EPIDItemView), new PropertyMetadata(Enum_EPIDItemShow.Base, OnPropertyChanged_Show));
        // Using a DependencyProperty as the backing store for IsEdit.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsEditProperty =
            DependencyProperty.Register("IsEdit", typeof(bool), typeof(EPIDItemView), new PropertyMetadata(true, OnPropertyChanged_IsEdit));
        #endregion
    }
}
