/*
 * Shows one FuncItemInfo as a signature line and lets the user rename the function. The control
 * subscribes to the change events of the bound item and of all four of its argument slots, and
 * redraws on any change. It unsubscribes from the previous item when the DataContext is replaced.
 * Focusing the name box selects the item in the parent dialog's list. Leaving the name box stores
 * the text and asks the dialog to repair the name.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// FuncItem.xaml 的交互逻辑
    /// </summary>
    public partial class FuncItem : UserControl
    {
        public FuncItem()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        public FuncItemInfo Info => DataContext as FuncItemInfo;
        public CreateFuncBlockDialog ViewParent => Info?.Parent;

        /// <summary>
        /// Builds the argument text from the slots in order and stops at the first slot with type 0
        /// or an empty name. The default slots produce "(WORD W, BIT B)".
        /// </summary>
        private void Update()
        {
            if (Info != null)
            {
                TL_RetType.Text = Info.ReturnType;
                TO_Name.Text = Info.Name;

                var argustr = new StringBuilder("(");
                var first = true;
                for (var i = 0; i < 4; i++)
                {
                    var child = Info.Children[i];
                    if (child.TypeID == 0 || child.Name.Equals(""))
                        break;

                    if (!first)
                    {
                        argustr.Append(", ");
                    }
                    first = false;

                    argustr.Append(string.Format(
                        "{0:s} {1:s}",
                        child.TypeName,
                        child.Name
                        ));
                }
                argustr.Append(")");

                TL_Args.Text = argustr.ToString();
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // 注销事件
            FuncItemInfo info = null;
            // Detaching from the old item stops an item that is no longer shown from redrawing
            // this control.
            if (e.OldValue is FuncItemInfo)
            {
                info = (FuncItemInfo)e.OldValue;
                info.PropertyChanged -= OnInfoPropertyChanged;
                for (var i = 0; i < 4; i++)
                    info.Children[i].PropertyChanged -= OnInfoChildrenPropertyChanged;
            }
            if (e.NewValue is FuncItemInfo)
            {
                info = (FuncItemInfo)e.NewValue;
                info.PropertyChanged += OnInfoPropertyChanged;
                for (var i = 0; i < 4; i++)
                    info.Children[i].PropertyChanged += OnInfoChildrenPropertyChanged;
            }

            // 设置控件的状态
            Update();
        }

        private void OnInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        private void OnInfoChildrenPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        private void TO_Name_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the item here makes the dialog's argument view show this function's
            // arguments.
            ViewParent.LB_Funcs.SelectedItem = Info;
        }

        private void TO_Name_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Info == null)
                return;

            // Name first takes the raw text, and RenameAll may then replace it. Each assignment
            // raises Name, which redraws the control.
            Info.Name = TO_Name.Text;            
            ViewParent?.RenameAll(Info);
        }
    }
}
