/*
 * Builds a labelled text box in code and binds its Text to FilterTime on whatever object is the
 * DataContext. Setting Core swaps that DataContext and enables the group only while a core is
 * present.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// The filter time of one expansion unit, bound to Core; a null Core detaches the panel.
    /// </summary>
    public class GroupBox_ExpansionFilter : GroupBox
    {
        private ExpansionUnitModuleParams core;
        private TextBox tx_time;

        public GroupBox_ExpansionFilter()
        {
            Header = "扩展模块滤波";
            Margin = new Thickness(0, 4, 0, 0);
            var panel = new StackPanel() { Orientation = Orientation.Horizontal };
            panel.Children.Add(new TextBlock() { Text = "滤波时间(ms):", Width = 100, VerticalAlignment = VerticalAlignment.Center });
            tx_time = new TextBox() { Width = 80 };
            // The path has no Source, so it resolves against the DataContext that Core sets.
            // TextBox.Text updates its source on lost focus by default.
            tx_time.SetBinding(TextBox.TextProperty, new Binding("FilterTime"));
            panel.Children.Add(tx_time);
            Content = panel;
        }

        public ExpansionUnitModuleParams Core
        {
            get { return core; }
            set
            {
                core = value;
                DataContext = core;
                IsEnabled = core != null;
            }
        }
    }
}
