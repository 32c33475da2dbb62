/*
 * Builds a small form for one ValueStore: its name, its parent's comment, its live value and an
 * input box, with write and force buttons below. The constructor resolves the store from the core
 * it is given, raises the store's VisualRefNum and subscribes to ValueChanged. Dispose undoes both
 * exactly once, so each panel has to be disposed to give its count back. BOOL stores get four
 * fixed buttons that write 1 or 0, with or without force; other types write the input box's text.
 * Value changes are marshalled to the dispatcher before the shown value is replaced.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using SolmeLin.Core.Models;
using static SolmeLin.Utility.App;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// Shows the live value of one store and writes or forces a new one. The core is the store
    /// itself, an operand (its store) or an address entry (its first store). While the panel
    /// exists the store counts it as a view, so the monitor keeps it fresh.
    /// </summary>
    public class ValueModifyPanel : UserControl, IDisposable
    {
        private ValueStore store;
        private TextBlock tb_value;
        private TextBox tx_input;

        public ValueModifyPanel(object core)
        {
            // Tried in order: a store, then an operand's Store, then the first store of an address
            // entry. An entry with no stores yields null, which leads to the ArgumentException.
            store = core as ValueStore ?? (core as ValueModel)?.Store ?? (core as ValueInfo)?.Stores.FirstOrDefault();
            if (store == null)
                throw new ArgumentException("No value to modify.", "core");
            // The count is raised before anything else can fail, and Dispose lowers it again.
            store.VisualRefNum++;
            store.ValueChanged += OnStoreValueChanged;

            var grid = new Grid() { Margin = new Thickness(8) };
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(80) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(160) });
            for (int i = 0; i < 4; i++)
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            AddCell(grid, new TextBlock() { Text = "元件:" }, 0, 0);
            AddCell(grid, new TextBlock() { Text = store.ShowName }, 0, 1);
            AddCell(grid, new TextBlock() { Text = "注释:" }, 1, 0);
            AddCell(grid, new TextBlock() { Text = store.Parent?.Comment ?? string.Empty }, 1, 1);
            AddCell(grid, new TextBlock() { Text = "当前值:" }, 2, 0);
            tb_value = new TextBlock() { Text = store.ShowValue };
            AddCell(grid, tb_value, 2, 1);
            AddCell(grid, new TextBlock() { Text = "新值:" }, 3, 0);
            tx_input = new TextBox();
            AddCell(grid, tx_input, 3, 1);
            var buttons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // Only BOOL stores get the fixed 1/0 buttons. For every other type the input box text
            // is passed through unparsed.
            if (store.Type == ValueModel.Types.BOOL)
            {
                AddButton(buttons, "置ON", (s, e) => Write("1", false));
                AddButton(buttons, "置OFF", (s, e) => Write("0", false));
                AddButton(buttons, "强制ON", (s, e) => Write("1", true));
                AddButton(buttons, "强制OFF", (s, e) => Write("0", true));
            }
            else
            {
                AddButton(buttons, "写入", (s, e) => Write(tx_input.Text, false));
                AddButton(buttons, "强制", (s, e) => Write(tx_input.Text, true));
            }
            var main = new DockPanel();
            // The buttons are docked to the bottom before the grid is added, so the grid, as the
            // DockPanel's last child, fills the remaining space.
            DockPanel.SetDock(buttons, System.Windows.Controls.Dock.Bottom);
            main.Children.Add(buttons);
            main.Children.Add(grid);
            Content = main;
        }

        public ValueStore Store { get { return store; } }

        public void Dispose()
        {
            // The null guard makes a second Dispose a no-op, so the reference count drops only
            // once.
            if (store == null) return;
            store.ValueChanged -= OnStoreValueChanged;
            store.VisualRefNum--;
            store = null;
        }

        private static void AddCell(Grid grid, FrameworkElement element, int row, int column)
        {
            element.VerticalAlignment = VerticalAlignment.Center;
            element.Margin = new Thickness(2);
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        private static void AddButton(Panel panel, string text, RoutedEventHandler click)
        {
            // Every button has the same fixed width and margin, so the row of buttons lines up
            // whether there are two or four.
            var button = new CustomButton() { Content = text, Width = 72, Margin = new Thickness(4) };
            button.Click += click;
            panel.Children.Add(button);
        }

        /// <summary>
        /// Text that does not read as the store's type is refused with a message.
        /// </summary>
        private void Write(string text, bool isforce)
        {
            // Format and overflow errors from the store's parse become an error box. Any other
            // exception propagates out of the button's Click handler.
            try
            {
                store.Write(text, isforce, ValueModel.Types.NULL);
            }
            catch (Exception exp) when (exp is FormatException || exp is OverflowException)
            {
                IFParent.ShowError(exp.Message);
            }
        }

        /// <summary>
        /// The monitor may refresh the store from another thread.
        /// </summary>
        private void OnStoreValueChanged(object sender, RoutedEventArgs e)
        {
            // The store check covers an update that was queued before Dispose but runs after it,
            // which would otherwise read a null store.
            Dispatcher.BeginInvoke((Action)(() => { if (store != null) tb_value.Text = store.ShowValue; }));
        }
    }
}
