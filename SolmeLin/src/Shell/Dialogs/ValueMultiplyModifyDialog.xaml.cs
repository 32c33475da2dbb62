/*
 * Builds one tab per supplied object, each holding a ValueModifyPanel and titled with that panel's
 * Store.ShowName. Escape closes the window. Dispose empties the tab control and disposes every
 * panel, and SelectedIndex reads or sets the active tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
namespace SolmeLin.Shell.Dialogs
{
    public partial class ValueMultiplyModifyDialog : CustomDialog, IDisposable
    {
        private ValueModifyPanel[] panels;
        private System.Windows.Controls.TabItem[] tabs;
        public ValueMultiplyModifyDialog(IEnumerable<object> _cores)
        {
            InitializeComponent();
            // Both Count calls and the loop enumerate the sequence, so it must yield the same
            // items each time for the arrays and indices to line up.
            panels = new ValueModifyPanel[_cores.Count()];
            tabs = new System.Windows.Controls.TabItem[_cores.Count()];
            int _i = 0;
            foreach (var core in _cores)
            {
                panels[_i] = new ValueModifyPanel(core);
                tabs[_i] = new System.Windows.Controls.TabItem();
                tabs[_i].Header = panels[_i].Store.ShowName;
                tabs[_i].Content = panels[_i];
                // The post-increment adds the tab at the current index, then advances to the next
                // slot.
                TC_Main.Items.Add(tabs[_i++]);
            }
            this.KeyDown += OnDialogKeyDown;
        }
        private void OnDialogKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
        public void Dispose()
        {
            // Tabs are removed from the control first, then each tab's content is detached before
            // its panel is disposed.
            TC_Main.Items.Clear();
            for (int _i = 0; _i < panels.Length; ++_i)
            {
                tabs[_i].Content = null;
                panels[_i].Dispose();
                panels[_i] = null;
            }
            tabs = null;
            panels = null;
        }
        /// <summary>
        /// Setting -1 leaves no tab selected, following the TabControl convention.
        /// </summary>
        public int SelectedIndex { get { return this.TC_Main.SelectedIndex; } set{ TC_Main.SelectedIndex = value; } }
    }
}
