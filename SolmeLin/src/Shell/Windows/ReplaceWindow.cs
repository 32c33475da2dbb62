/*
 * Builds a find-and-replace form in code: two text boxes, two buttons and a grid bound to an
 * observable collection of ReplaceElement entries. The find button calls Initialize(true), which
 * disposes and clears the entries. It then walks the networks and units of each ladder diagram and
 * adds one entry per unit with a matching operand, and one per FBD block with a matching value.
 * Replacing rewrites the ticked entries and then searches again. Matches is shared by search and
 * replace, so both use the same whole, trimmed, case-insensitive comparison.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// Finds an operand in the instructions of every program (in an FBD block, its pin) and
    /// replaces it in the ticked entries; a double click goes to the instruction. Entries follow
    /// their units: a removed one leaves the list.
    /// </summary>
    public class ReplaceWindow : UserControl
    {
        /// <summary>
        /// Supplies the project that is searched, the error messages and the navigation to an
        /// entry's unit.
        /// </summary>
        private IInteractionFacade ifparent;
        private TextBox tbfind;
        private TextBox tbreplace;
        private DataGrid dgitems;
        /// <summary>
        /// This is the grid's ItemsSource, so adds and clears show in the grid at once.
        /// </summary>
        private ObservableCollection<ReplaceElement> items;

        public ReplaceWindow(IInteractionFacade _ifparent)
        {
            ifparent = _ifparent;
            items = new ObservableCollection<ReplaceElement>();
            tbfind = new TextBox { Margin = new Thickness(4) };
            tbreplace = new TextBox { Margin = new Thickness(4) };
            Button bnfind = new CustomButton { Content = "查找", Width = 60, Margin = new Thickness(4) };
            // The find button always searches again, whereas Initialize(false) only empties the
            // list.
            bnfind.Click += (sender, e) => Initialize(true);
            Button bnreplace = new CustomButton { Content = "替换", Width = 60, Margin = new Thickness(4) };
            bnreplace.Click += OnReplaceClick;
            dgitems = new DataGrid
            {
                Margin = new Thickness(4), ItemsSource = items, AutoGenerateColumns = false,
                CanUserAddRows = false, CanUserDeleteRows = false
            };
            // This is the only editable column: ticking it sets IsSelected, which picks the
            // entries that the replace button rewrites.
            dgitems.Columns.Add(new DataGridCheckBoxColumn { Binding = new Binding("IsSelected") });
            dgitems.Columns.Add(new DataGridTextColumn { Header = "程序", IsReadOnly = true, Binding = new Binding("Diagram") { Mode = BindingMode.OneWay } });
            dgitems.Columns.Add(new DataGridTextColumn { Header = "网络", IsReadOnly = true, Binding = new Binding("Network") { Mode = BindingMode.OneWay } });
            dgitems.Columns.Add(new DataGridTextColumn { Header = "指令", IsReadOnly = true, Width = new DataGridLength(1, DataGridLengthUnitType.Star), Binding = new Binding("Detail") { Mode = BindingMode.OneWay } });
            dgitems.MouseDoubleClick += OnItemDoubleClick;

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            Place(grid, new TextBlock { Text = "查找:", Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center }, 0, 0);
            Place(grid, tbfind, 0, 1);
            Place(grid, bnfind, 0, 2);
            Place(grid, new TextBlock { Text = "替换为:", Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center }, 1, 0);
            Place(grid, tbreplace, 1, 1);
            Place(grid, bnreplace, 1, 2);
            // The grid spans all three columns and sits in the star-sized third row, so it grows
            // with the control.
            Place(grid, dgitems, 2, 0);
            Grid.SetColumnSpan(dgitems, 3);
            Content = grid;
        }

        public IInteractionFacade IFParent { get { return ifparent; } }

        public string FindText
        {
            get { return tbfind.Text; }
            set { tbfind.Text = value; }
        }

        public string ReplaceText
        {
            get { return tbreplace.Text; }
            set { tbreplace.Text = value; }
        }

        public IList<ReplaceElement> Items { get { return items; } }

        /// <summary>
        /// Empties the list; with _research the programs are searched again for FindText.
        /// </summary>
        public void Initialize(bool _research)
        {
            // Each entry is disposed before the list is cleared, as Remove does for a single
            // entry.
            foreach (ReplaceElement item in items)
                item.Dispose();
            items.Clear();
            // A blank FindText would match every blank operand, so it ends the search with an
            // empty list, as a missing project does.
            if (!_research || FindText.Trim().Length == 0 || ifparent?.Project == null)
                return;
            // OfType skips every diagram in Diagrams that is not a LadderDiagramModel.
            foreach (LadderDiagramModel diagram in ifparent.Project.Diagrams.OfType<LadderDiagramModel>())
            {
                // A unit is listed once however many of its operands match; e.g. a unit with two
                // D0 operands gives one entry when searching for D0.
                foreach (LadderNetworkModel network in diagram.Children)
                    foreach (LadderUnitModel unit in network.Children)
                        if (unit.Children.Any(child => Matches(child.Text)))
                            items.Add(new ReplaceElement(this, unit));
                // The blocks of an FBD program are not among its networks' units; one entry a block.
                foreach (FBDValueModel value in (diagram.FBD?.FindValues(Matches) ?? new FBDValueModel[0]).GroupBy(v => v.Parent).Select(g => g.First()))
                    items.Add(new ReplaceElement(this, value.Parent, value.Text));
            }
        }

        /// <summary>
        /// Drops an entry whose unit or network has gone.
        /// </summary>
        public void Remove(ReplaceElement item)
        {
            // The entry is disposed only if it was still in the list, so removing it a second time
            // does nothing.
            if (items.Remove(item))
                item.Dispose();
        }

        /// <summary>
        /// Operands are matched whole, in any letter case.
        /// </summary>
        private bool Matches(string text)
        {
            // Both sides are trimmed, so " x0 " matches "X0". A null operand matches nothing,
            // because its trimmed form stays null.
            return string.Equals(text?.Trim(), FindText.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static void Place(Grid grid, UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        /// <summary>
        /// An operand that does not fit its instruction stops the replacing with a message; the
        /// entries replaced before it stay replaced.
        /// </summary>
        private void OnReplaceClick(object sender, RoutedEventArgs e)
        {
            // The replacement is trimmed once and written in place of each matching operand.
            string text = ReplaceText.Trim();
            try
            {
                // ToArray copies the ticked entries first, so the loop does not enumerate items
                // while the rewriting may change them.
                foreach (ReplaceElement item in items.Where(i => i.IsSelected).ToArray())
                {
                    // A unit entry passes its whole operand list back to Parse with the matches
                    // swapped; e.g. operands X0, Y1 with find X0 and replace X2 give X2, Y1. An
                    // FBD entry sets the text of each matching value in its block.
                    if (item.FBD == null)
                        item.Unit.Parse(item.Unit.Children.Select(child => Matches(child.Text) ? text : child.Text).ToArray());
                    else
                        foreach (FBDValueModel value in item.FBD.Children.Where(v => Matches(v.Text)).ToArray())
                            value.Text = text;
                }
            }
            catch (ValueParseException exp)
            {
                ifparent.ShowError(exp.Message);
            }
            // The search runs again even after an error, so the list shows the operands as they
            // now stand. Entries already replaced drop out unless their replacement still matches
            // FindText.
            Initialize(true);
        }

        private void OnItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click with nothing selected, or on an entry with no Unit, does nothing.
            ReplaceElement item = dgitems.SelectedItem as ReplaceElement;
            if (item?.Unit != null)
                ifparent.Navigate(item.Unit);
        }
    }
}
