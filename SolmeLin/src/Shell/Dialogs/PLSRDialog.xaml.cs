/*
 * Edits a PLSRModel. Core holds the model, Items holds an array snapshot of Core.Items that the
 * view binds to, and Select holds the current row. The add, insert, remove, up and down handlers
 * change Core.Items in place, keep each item's ID equal to its 1-based position, then assign a new
 * array to Items and set Select. Every handler uses ID - 1 as the list index, so it relies on the
 * IDs staying contiguous. Yes calls Core.ParseBack before raising its event, and shows the
 * exception message through Core.IFParent if that call throws.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using SolmeLin.Core;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Windows;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// PLSRDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PLSRDialog : CustomDialog, IDisposable
    {
        public PLSRDialog()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            Core = null;
        }

        #region Dependency Properties

        /// <summary>
        /// 数据对象
        /// </summary>
        public PLSRModel Core
        {
            get { return (PLSRModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(PLSRModel), typeof(PLSRDialog), new PropertyMetadata(null, OnPropertyChanged_Core));
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PLSRDialog)
                ((PLSRDialog)d).OnCoreChanged(e);
        }
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null Core, or a Core whose Items is null, gives an empty list rather than a null
            // one.
            if (Core == null)
            {
                Items = new PLSRItem[0];
            }
            else
            {
                Items = (Core.Items ?? Enumerable.Empty<PLSRItem>()).ToArray();
            }
            // Clearing the selection keeps a row from the previous model from staying selected.
            Select = null;
        }

        /// <summary>
        /// 选择的项
        /// </summary>
        public PLSRItem Select
        {
            get { return (PLSRItem)GetValue(SelectProperty); }
            set { SetValue(SelectProperty, value); }
        }
        public static readonly DependencyProperty SelectProperty =
            DependencyProperty.Register("Select", typeof(PLSRItem), typeof(PLSRDialog), new PropertyMetadata(null, OnPropertyChanged_Select));
        private static void OnPropertyChanged_Select(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 列表数据
        /// </summary>
        public System.Collections.Generic.IEnumerable<PLSRItem> Items
        {
            get { return (System.Collections.Generic.IEnumerable<PLSRItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
        /// <summary>
        /// The default is an empty array, so bindings see an empty list rather than null before
        /// Core is set.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(System.Collections.Generic.IEnumerable<PLSRItem>), typeof(PLSRDialog), new PropertyMetadata(new PLSRItem[0], OnPropertyChanged_Items));
        private static void OnPropertyChanged_Items(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region Binding Cmd

        private void OnTACSwitch(object sender, MouseButtonEventArgs e)
        {
            if (Core == null)
                return;
            // Toggles between the two bases. Any value other than D becomes D.
            Core.TAC = Core.TAC == ValueModel.Bases.D ? ValueModel.Bases.FX2N : ValueModel.Bases.D;
        }
        private void OnAdd(object sender, MouseButtonEventArgs e)
        {
            // The new item's ID is the count plus one, which is its 1-based position at the end.
            // For example, with 3 items it gets ID 4.
            Core.Items.Add(new PLSRItem(Core)
            {
                ID = Core.Items.Count() + 1,
            });
            // A new array is a different reference from the old value, so the Items change is
            // raised and the bound list refreshes. The other handlers do the same.
            Items = Core.Items.ToArray();
            Select = Core.Items.LastOrDefault();
        }
        private void OnInsert(object sender, MouseButtonEventArgs e)
        {
            // With nothing selected, inserting falls back to appending at the end.
            if (Select == null)
            {
                OnAdd(sender, e);
                return;
            }
            var item = new PLSRItem(Core);
            // The new item takes the selected item's position, so it lands just above the selected
            // item. For example, with ID 2 selected it is inserted at index 1, and the old item 2
            // becomes 3 after renumbering.
            item.ID = Select.ID;
            Core.Items.Insert(item.ID - 1, item);
            // Renumbers every item so that each ID equals its index plus one again.
            for (int i = 0; i < Core.Items.Count(); i++)
            {
                Core.Items[i].ID = i + 1;
            }
            Items = Core.Items.ToArray();
            Select = item;
        }
        private void OnRemove(object sender, MouseButtonEventArgs e)
        {
            if (Select == null)
                return;
            // Keeps the removed position so the item that moves into it can be selected next.
            int id = Select.ID;
            Core.Items.Remove(Select);
            for (int i = 0; i < Core.Items.Count(); i++)
            {
                Core.Items[i].ID = i + 1;
            }
            Items = Core.Items.ToArray();
            // Selects the item now at the removed index. For example, removing ID 3 of 3 leaves 2
            // items, index 2 is out of range, and the selection becomes null.
            Select = id - 1 >= 0 && id - 1 < Core.Items.Count() ? Core.Items[id - 1] : null;
        }
        private void OnUp(object sender, MouseButtonEventArgs e)
        {
            if (Select == null)
                return;
            int id = Select.ID;
            // ID 1 is the top row and cannot move up.
            if (id - 2 < 0)
                return;
            // Swaps the item at index id-1 with the one above it at id-2 and swaps their IDs to
            // match. For example, ID 3 moves to index 1, becomes ID 2 and stays selected.
            var item = Core.Items[id - 2];
            Core.Items[id - 2] = Core.Items[id - 1];
            Core.Items[id - 1] = item;
            Core.Items[id - 2].ID = id - 1;
            Core.Items[id - 1].ID = id;
            Items = Core.Items.ToArray();
            Select = Core.Items[id - 2];
        }
        private void OnDown(object sender, MouseButtonEventArgs e)
        {
            if (Select == null)
                return;
            int id = Select.ID;
            // The last item, whose ID equals the count, cannot move down.
            if (id >= Core.Items.Count())
                return;
            // Swaps index id-1 with index id below it. The moved item ends with ID id+1 and stays
            // selected.
            var item = Core.Items[id];
            Core.Items[id] = Core.Items[id - 1];
            Core.Items[id - 1] = item;
            Core.Items[id].ID = id + 1;
            Core.Items[id - 1].ID = id;
            Items = Core.Items.ToArray();
            Select = Core.Items[id];
        }

        #endregion

        #region Events

        public event RoutedEventHandler Yes;
        public event RoutedEventHandler No;

        #endregion

        #region Event Handler

        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ParseBack runs first. If it throws, Yes is not raised and the message is shown
                // through Core.IFParent instead.
                Core.ParseBack();
                if (Yes != null)
                    Yes(this, e);
            }
            catch (Exception ex)
            {
                Core.IFParent.ShowError(ex.Message);
            }
        }

        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            if (No != null)
                No(this, e);
        }

        #endregion
    }
}
