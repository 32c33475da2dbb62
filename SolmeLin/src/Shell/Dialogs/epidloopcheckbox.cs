/*
 * A checkbox for one loop slot of EPIDDialog. Its label is rebuilt from ID and Core whenever
 * either property changes, so the text names the linked loop item. The dialog sets ID and Core and
 * handles Checked and Unchecked itself. The label is not refreshed when only the linked item's
 * Name changes later.
 */
using System.Windows;
using System.Windows.Controls;

using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 用于 EPIDDialog 的回路编辑复选框，改变选择状态时回路管理编辑对话框会自动更新。
    /// </summary>
    public class EPIDLoopCheckBox : CheckBox
    {
        /// <summary>
        /// 构造方法，对象默认被创建时，设置 ID 属性为 0，文本为 Loop 0。
        /// </summary>
        public EPIDLoopCheckBox() : base()
        {
            // The ID callback does not run for the default value 0, so the initial label is set
            // here to match it.
            Content = "Loop 0";
        }

        public static readonly DependencyProperty IDProperty = DependencyProperty.Register("ID", typeof(int), typeof(EPIDLoopCheckBox), new PropertyMetadata(0, OnPropertyChanged_ID));

        /// <summary>
        /// 表示用于 EPIDDialog 的回路编辑套创建的回路编号。<para/>
        /// 
        /// 取值范围为 0 - 7，默认为 0。
        /// </summary>
        public int ID
        {
            get { return (int)this.GetValue(IDProperty); }
            set { this.SetValue(IDProperty, value); }
        }

        private static void OnPropertyChanged_ID(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDLoopCheckBox)
            {
                ((EPIDLoopCheckBox)d).OnIDChanged(e);
            }
        }

        protected virtual void OnIDChanged(DependencyPropertyChangedEventArgs e)
        {
            // Gives "Loop n" with no linked item, or "Loop n (Name)" with one. For example, ID 3
            // linked to an item named "Loop 3" shows "Loop 3 (Loop 3)".
            Content = Core != null ? string.Format("Loop {0} ({1})", ID, Core.Name) : string.Format("Loop {0}", ID);
        }

        /// <summary>
        /// 表示控制的回路数据模型。
        /// </summary>
        public static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(EPIDItem), typeof(EPIDLoopCheckBox), new PropertyMetadata(null, OnPropertyChanged_Core));

        /// <summary>
        /// 表示控制的回路数据模型。
        /// </summary>
        public EPIDItem Core
        {
            get { return (EPIDItem)this.GetValue(CoreProperty); }
            set { this.SetValue(CoreProperty, value); }
        }

        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDLoopCheckBox)
            {
                ((EPIDLoopCheckBox)d).OnCoreChanged(e);
            }
        }

        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // Uses the same formula as OnIDChanged, so the label is the same whichever of ID or
            // Core changed last.
            Content = Core != null ? string.Format("Loop {0} ({1})", ID, Core.Name) : string.Format("Loop {0}", ID);
        }
    }
}
