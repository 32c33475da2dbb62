/*
 * Draws a tree-node icon whose mark shows when the loop item behind the node has modification bits
 * set for that node's page. Assigning Core moves the PropertyChanged subscription from the old
 * item to the new one and refreshes the mark. After that, the mark is recomputed on each
 * ModifyMask notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 回路设置树型列表应用图标视图
    /// </summary>
    public partial class EPIDTreeIcon : UserControl
    {
        /// <summary>
        /// 默认构造方法
        /// </summary>
        public EPIDTreeIcon()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 控制的树型列表数据模型
        /// </summary>
        public static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(EPIDTreeItemCtx), typeof(EPIDTreeIcon), new PropertyMetadata(null, OnPropertyChanged_Core));

        /// <summary>
        /// 控制的树型列表数据模型
        /// </summary>
        public EPIDTreeItemCtx Core
        {
            get { return (EPIDTreeItemCtx)this.GetValue(CoreProperty); }
            set { this.SetValue(CoreProperty, value); }
        }

        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDTreeIcon)
            {
                ((EPIDTreeIcon)d).OnCoreChanged(e);
            }
        }

        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing from the previous item stops a reassigned icon from reacting to
            // changes of a loop it no longer shows.
            if (e.OldValue is EPIDTreeItemCtx)
            {
                EPIDTreeItemCtx item = (EPIDTreeItemCtx)e.OldValue;
                if (item.Core != null)
                {
                    item.Core.PropertyChanged -= OnCoreCorePropertyChanged;
                }
            }
            if (e.NewValue is EPIDTreeItemCtx)
            {
                EPIDTreeItemCtx item = (EPIDTreeItemCtx)e.NewValue;
                if (item.Core != null)
                {
                    item.Core.PropertyChanged += OnCoreCorePropertyChanged;
                }
            }
            // The mark is refreshed at once, so it matches the new node without waiting for a
            // change event.
            UpdateMark();
            return;
        }

        protected void UpdateMark()
        {
            if (Core == null) return;
            int mask = 0;
            switch (Core.E)
            {
                case Enum_EPIDTreeItemType.Base: mask = EPIDItem.Mask_Base; break;
                case Enum_EPIDTreeItemType.Self: mask = EPIDItem.Mask_Self; break;
                case Enum_EPIDTreeItemType.ArgStart: mask = EPIDItem.Mask_ArgStart; break;
                case Enum_EPIDTreeItemType.Argument: mask = EPIDItem.Mask_Argument; break;

            }
            this.UI_Mark.Visibility = Core.Core != null && (Core.Core.ModifyMask & mask) != 0 ?
                Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// The mark is refreshed only when the change notification is named "ModifyMask".
        /// </summary>
        private void OnCoreCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ModifyMask"))
            {
                UpdateMark();
            }
            return;
        }
    }
}
