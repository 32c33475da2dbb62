/*
 * A WPF dialog that edits an HSCS-style model: it loads the model's modes, cycle, counter register
 * and item table into controls, lets the user add, bulk-add, modify, remove and reorder table
 * items, and writes the control values back into the model on confirm. The item table is
 * core.Items, and each item's ID is kept equal to its list position. Adding and removing renumber
 * the IDs, and moving swaps neighbours together with their IDs. After each change to the table,
 * PropertyChanged is raised for Items (and for AddMax and CanAdd when the count changes) so the
 * bound grid and buttons re-read their values. Three int/bool converters for the bindings follow
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using SolmeLin.Core;
using SolmeLin.Core.Models;
using static SolmeLin.Utility.App;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// HSCSUnitDialog.xaml 的交互逻辑
    /// </summary>
    public partial class HSCSUnitDialog : CustomDialog, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// The model being edited. Dispose sets it to null, so no handler can run meaningfully
        /// after disposal.
        /// </summary>
        private HSCSModel core;

        public HSCSModel Core
        {
            get { return core; }
        }

        public HSCSUnitDialog(HSCSModel _core)
        {
            core = _core;
            InitializeComponent();
            // The bindings to Items, CanAdd and AddMax resolve against the dialog itself.
            DataContext = this;
            // Only non-main diagrams are offered as call targets.
            foreach (var _d in IFParent.Project.Diagrams)
            {
                if (!_d.IsMainLadder)
                    CB_CallName.Items.Add(_d.Name);
            }
            // The enum values are cast straight to combo indexes, so the combo entries must be in
            // the same order as the enum members.
            CB_Invoke.SelectedIndex = (byte)core.InvokeMode;
            CB_Counter.SelectedIndex = (byte)core.CounterMode;
            // "???" is shown as an empty box; the same rule applies to the counter and limit texts
            // below.
            TX_Cycle.Text = core.Cycle.Text.Equals("???") ? String.Empty : core.Cycle.Text;
            if (core is EHSCSModel)
            {
                TX_CV32.Visibility = System.Windows.Visibility.Collapsed;
                CB_CV32.Visibility = System.Windows.Visibility.Visible;
                // Index 1 is chosen when the first child is stored at offset 251, matching the
                // "CV251" string that BN_Ensure_Click writes for index 1; anything else, including
                // no store, selects index 0.
                if (core.Children[0].Store != null && core.Children[0].Store.Offset == 251)
                    CB_CV32.SelectedIndex = 1;
                else
                    CB_CV32.SelectedIndex = 0;

                TL_InvokeCount.Visibility = Visibility.Collapsed;
                TL_InvokeMode.Visibility = Visibility.Collapsed;
                TL_CounterMode.Visibility = Visibility.Collapsed;
                CB_Invoke.Visibility = Visibility.Collapsed;
                CB_Counter.Visibility = Visibility.Collapsed;
                TX_Cycle.Visibility = Visibility.Collapsed;
                // Collapsing this row hides the invoke, counter and cycle controls that this model
                // type does not use.
                RD_1.Height = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                TX_CV32.Visibility = System.Windows.Visibility.Visible;
                CB_CV32.Visibility = System.Windows.Visibility.Collapsed;
                TX_CV32.Text = core.Children[0].Text.Equals("???") ? String.Empty : core.Children[0].Text;
                TX_Max.Text = core.Children[1].Text.Equals("???") ? String.Empty : core.Children[1].Text;
            }
            TX_Table.Text = core.Count.ToString();
        }

        /// <summary>
        /// Returns a new array on each read, so the grid gets a snapshot and cannot add or remove
        /// rows in core.Items through the binding.
        /// </summary>
        public IList<HSCSItem> Items
        {
            get { return core.Items.ToArray(); }
        }

        /// <summary>
        /// The table is limited to 100 items. For example, with 97 items this is 3, and at 100 or
        /// more it is zero or less, so CanAdd becomes false.
        /// </summary>
        public int AddMax
        {
            get
            {
                return 100 - core.Items.Count();
            }
        }

        public bool CanAdd
        {
            get { return AddMax > 0; }
        }

        #region Interface

        /// <summary>
        /// Clears the model and the binding source; the dialog must not be used after this.
        /// </summary>
        public void Dispose()
        {
            core = null;
            DataContext = null;
        }

        #endregion

        #region Event

        /// <summary>
        /// 编辑完成事件
        /// </summary>
        public event RoutedEventHandler Ensure;

        public event RoutedEventHandler Help;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Invoke

        /// <summary>
        /// Called by the handlers after they change core.Items, so the bound grid and buttons
        /// refresh.
        /// </summary>
        protected void InvokePropertyChanged(String propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        #endregion

        #region Handler

        /// <summary>
        /// Selected cells turn white and unselected ones black, keeping text readable on the
        /// selection background.
        /// </summary>
        private void DataGridCell_Selected(object sender, RoutedEventArgs e)
        {
            if (sender is DataGridCell)
                (sender as DataGridCell).Foreground = Brushes.White;
        }

        private void DataGridCell_Unselected(object sender, RoutedEventArgs e)
        {
            if (sender is DataGridCell)
                (sender as DataGridCell).Foreground = Brushes.Black;
        }

        /// <summary>
        /// The first branch passes "CV235" or "CV251" from the combo; the second passes the typed
        /// counter, a fixed K2147483647 (int.MaxValue) and the item count. If anything throws, the
        /// error is shown, the method returns and Ensure is not raised, but assignments made before
        /// the failure stay in the model.
        /// </summary>
        private void BN_Ensure_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (core is EHSCSModel)
                    core.Parse(new string[] { CB_CV32.SelectedIndex == 0 ? "CV235" : "CV251", String.Format("K{0}", core.Count) }, true, false);
                else
                    core.Parse(new string[] { TX_CV32.Text, "K2147483647", String.Format("K{0}", core.Count) }, true, false);
                core.InvokeMode = (HSCSModel.InvokeModes)CB_Invoke.SelectedIndex;
                core.CounterMode = (HSCSModel.CounterModes)CB_Counter.SelectedIndex;
                core.Cycle.Text = TX_Cycle.Text;
                // Each item's display strings are committed into its parsed fields here; the coil
                // text is written only for coil items.
                foreach (var _item in core.Items)
                {
                    _item.Target.Text = _item.S_Target;
                    _item.CallName.Text = _item.S_CallName;
                    if (_item.IsCoil)
                        _item.Coil.Text = _item.S_Coil;
                }
            }
            catch (Exception _e)
            {
                IFParent.ShowError(_e.Message);
                return;
            }
            if (Ensure != null)
                Ensure(this, e);
        }

        private void BN_Help_Click(object sender, RoutedEventArgs e)
        {
            if (Help != null)
                Help(this, e);
        }

        /// <summary>
        /// A target is set only when its box is checked and the offset text parses as an integer.
        /// The prefix is D or K according to the radio buttons; if neither is checked, Target keeps
        /// the new item's value and S_Target copies it. On error the new item is disposed and the
        /// table is left unchanged.
        /// </summary>
        private void BN_Add_Click(object sender, RoutedEventArgs e)
        {
            var offset = 0;
            var callname = CB_CallName.Text;
            var btarget = CK_Target.IsChecked == true && Int32.TryParse(TX_Offset.Text, out offset);
            var bcallname = CK_CallName.IsChecked == true;
            var selectedindex = DG_Main.SelectedIndex;
            var item = new HSCSItem(core);
            try
            {
                if (btarget)
                {
                    if (RB_D.IsChecked == true)
                        item.Target.Text = String.Format("D{0}", offset);
                    else if (RB_K.IsChecked == true)
                        item.Target.Text = String.Format("K{0}", offset);
                    item.S_Target = item.Target.Text;
                }
                if (bcallname)
                {
                    item.CallName.Text = callname;
                    item.S_CallName = callname;
                }
            }
            catch (Exception e_)
            {
                IFParent.ShowError(e_.Message);
                item?.Dispose();
                return;
            }
            // The new item goes after the selected row, for example at index 3 when row 2 is
            // selected, or at the end when no row is selected.
            if (selectedindex < 0)
                core.Items.Add(item);
            else if (selectedindex < core.Items.Count())
                core.Items.Insert(selectedindex + 1, item);
            // Renumbering keeps ID equal to list position, which the up and down moves rely on.
            for (var i = 0; i < core.Items.Count(); ++i)
                core.Items[i].ID = i;
            TX_Table.Text = core.Items.Count().ToString();
            InvokePropertyChanged("Items");
            InvokePropertyChanged("AddMax");
            InvokePropertyChanged("CanAdd");
            DG_Main.SelectedItem = item;
        }

        /// <summary>
        /// Creates n items as one batch. The target offset steps by increase for each item, e.g.
        /// offset 100, decrement 2 and n = 3 give D100, D98, D96. If any item fails, every item
        /// created so far is disposed and nothing is inserted.
        /// </summary>
        private void BN_MulAdd_Click(object sender, RoutedEventArgs e)
        {
            var offset = 0;
            var callname = CB_CallName.Text;
            var btarget = CK_Target.IsChecked == true && Int32.TryParse(TX_Offset.Text, out offset);
            var bcallname = CK_CallName.IsChecked == true;
            var selectedindex = DG_Main.SelectedIndex;
            // Positive for increment, negated for decrement, and 0 when neither is checked, so all
            // items then get the same offset.
            int increase = RB_Inc.IsChecked == true ? RX_IncDec.NowValue : RB_Dec.IsChecked == true ? -RX_IncDec.NowValue : 0;
            int n = RX_AddNum.NowValue;
            var list = new List<HSCSItem>();
            HSCSItem item = null;
            try
            {
                for (var i = 0; i < n; ++i)
                {
                    item = new HSCSItem(core);
                    if (btarget)
                    {
                        if (RB_D.IsChecked == true)
                            item.Target.Text = String.Format("D{0}", offset + i * increase);
                        else if (RB_K.IsChecked == true)
                            item.Target.Text = String.Format("K{0}", offset + i * increase);
                        item.S_Target = item.Target.Text;
                    }
                    if (bcallname)
                    {
                        item.CallName.Text = callname;
                        item.S_CallName = callname;
                    }
                    list.Add(item);
                }
            }
            catch (Exception e_)
            {
                IFParent.ShowError(e_.Message);
                item?.Dispose();
                list.ForEach((_item) => _item?.Dispose());
                return;
            }
            if (selectedindex < 0)
                core.Items.AddRange(list);
            else if (selectedindex < core.Items.Count())
                core.Items.InsertRange(selectedindex + 1, list);
            for (var i = 0; i < core.Items.Count(); ++i)
                core.Items[i].ID = i;
            TX_Table.Text = core.Items.Count().ToString();
            InvokePropertyChanged("Items");
            InvokePropertyChanged("AddMax");
            InvokePropertyChanged("CanAdd");
            // Selection is cleared first so that only the new batch ends up selected.
            DG_Main.SelectedItem = null;
            foreach (var _item in list)
                DG_Main.SelectedItems.Add(_item);
        }

        /// <summary>
        /// Rewrites the selected items in place, using SelectedItems order for the step: the k-th
        /// selected item gets offset + k * increase. Nothing is renumbered or re-notified. An error
        /// stops the loop, so items already rewritten keep their new values.
        /// </summary>
        private void BN_Modify_Click(object sender, RoutedEventArgs e)
        {
            var offset = 0;
            var callname = CB_CallName.Text;
            var btarget = CK_Target.IsChecked == true && Int32.TryParse(TX_Offset.Text, out offset);
            var bcallname = CK_CallName.IsChecked == true;
            int increase = RB_Inc.IsChecked == true ? RX_IncDec.NowValue : RB_Dec.IsChecked == true ? -RX_IncDec.NowValue : 0;
            try
            {
                int i = 0;
                foreach (var item in DG_Main.SelectedItems)
                {
                    if (btarget)
                    {
                        if (RB_D.IsChecked == true)
                            (item as HSCSItem).Target.Text = String.Format("D{0}", offset + i * increase);
                        else if (RB_K.IsChecked == true)
                            (item as HSCSItem).Target.Text = String.Format("K{0}", offset + i * increase);
                        (item as HSCSItem).S_Target = (item as HSCSItem).Target.Text;
                    }
                    if (bcallname)
                    {
                        (item as HSCSItem).CallName.Text = callname;
                        (item as HSCSItem).S_CallName = callname;
                    }
                    i++;
                }
            }
            catch (Exception e_)
            {
                IFParent.ShowError(e_.Message);
            }
        }

        /// <summary>
        /// Except builds a new list that replaces core.Items; the removed items are then disposed
        /// and the remaining IDs are closed up.
        /// </summary>
        private void BN_Remove_Click(object sender, RoutedEventArgs e)
        {
            var objs = DG_Main.SelectedItems.Cast<HSCSItem>().ToArray();
            core.Items = core.Items.Except(objs).ToList();
            foreach (var _item in objs)
                _item?.Dispose();
            for (var i = 0; i < core.Items.Count(); ++i)
                core.Items[i].ID = i;
            TX_Table.Text = core.Items.Count().ToString();
            InvokePropertyChanged("Items");
            InvokePropertyChanged("AddMax");
            InvokePropertyChanged("CanAdd");
        }

        /// <summary>
        /// Items are processed in ascending ID order, so a block of adjacent selected rows moves up
        /// together. For example, with IDs 2 and 3 selected and item 1 above them, the order
        /// becomes 2, 3, 1. The item at ID 0 stays; with IDs 0 and 1 selected, only item 1 moves
        /// and ends up above item 0.
        /// </summary>
        private void BN_Up_Click(object sender, RoutedEventArgs e)
        {
            var objs = DG_Main.SelectedItems.Cast<HSCSItem>().ToArray();
            Array.Sort(objs, (i1, i2) => i1.ID.CompareTo(i2.ID));
            foreach (var _item in objs)
                if (_item.ID > 0)
                {
                    var temp = core.Items[_item.ID - 1];
                    core.Items[_item.ID - 1] = _item;
                    core.Items[_item.ID] = temp;
                    _item.ID--;
                    temp.ID++;
                }
            InvokePropertyChanged("Items");
        }

        /// <summary>
        /// Mirrors BN_Up_Click in descending ID order, so a selected block moves down together and
        /// the last row stays in place.
        /// </summary>
        private void BN_Down_Click(object sender, RoutedEventArgs e)
        {
            var objs = DG_Main.SelectedItems.Cast<HSCSItem>().ToArray();
            Array.Sort(objs, (i1, i2) => -i1.ID.CompareTo(i2.ID));
            foreach (var _item in objs)
                if (_item.ID < core.Items.Count() - 1)
                {
                    var temp = core.Items[_item.ID + 1];
                    core.Items[_item.ID + 1] = _item;
                    core.Items[_item.ID] = temp;
                    _item.ID++;
                    temp.ID--;
                }
            InvokePropertyChanged("Items");
        }

        /// <summary>
        /// Opens the argument editor modally over this dialog, preselecting the current row if
        /// there is one; the using block disposes it after it closes.
        /// </summary>
        private void BN_CallArgs_Click(object sender, RoutedEventArgs e)
        {
            using (var newDialog = new HSCSArgDialog())
            {
                newDialog.Owner = this;
                newDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                newDialog.Core = core;
                if (DG_Main.SelectedItem is HSCSItem)
                    newDialog.SelectedItem = DG_Main.SelectedItem as HSCSItem;
                newDialog.ShowDialog();
            }
        }

        #endregion

        /// <summary>
        /// Copies the selected row into the editing controls so Add and Modify start from its
        /// values. For example, "D120" checks RB_D and puts 120 in TX_Offset. If the prefix is
        /// neither K nor D the radios stay as they were, and if the rest is not a number the offset
        /// box keeps its old text.
        /// </summary>
        private void DG_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DG_Main.SelectedItem is HSCSItem)
            {
                var item = DG_Main.SelectedItem as HSCSItem;
                if (item.S_Target.StartsWith("K", StringComparison.CurrentCultureIgnoreCase))
                    RB_K.IsChecked = true;
                else if (item.S_Target.StartsWith("D", StringComparison.CurrentCultureIgnoreCase))
                    RB_D.IsChecked = true;
                if (item.S_Target.Length > 1)
                {
                    int offset = 0;
                    if (Int32.TryParse(item.S_Target.Substring(1), out offset))
                        TX_Offset.Text = offset.ToString();
                }
                CB_CallName.Text = item.S_CallName;
            }
        }
    }

    /// <summary>
    /// Maps the int 1 to true and every other value, including non-ints, to false; ConvertBack maps
    /// true to 1 and anything else to 0.
    /// </summary>
    [ValueConversion(typeof(int), typeof(bool))]
    public class CycleEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is int && (int)value == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? 1 : 0;
        }
    }

    /// <summary>
    /// True for any index 0 or above, so -1 (no selection) gives false; ConvertBack maps true to 1
    /// and anything else to 0.
    /// </summary>
    [ValueConversion(typeof(int), typeof(bool))]
    public class SelectedIndexCheckConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is int && (int)value >= 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? 1 : 0;
        }
    }

    /// <summary>
    /// Maps true to 2 and anything else to int.MinValue + 2, which is -2147483646; ConvertBack
    /// gives true only for ints greater than 1.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(int))]
    public class LimitDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? 2 : int.MinValue + 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is int && (int)value > 1;
        }
    }
}
