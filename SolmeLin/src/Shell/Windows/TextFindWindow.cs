/*
 * Builds a search panel with a text box above a list. Each change of the text rebuilds the list by
 * scanning the code of every function block of the current project whose View is a
 * FuncBlockViewModel. A double click moves that block's editor to the selected match. The window
 * creates each entry with itself as owner and disposes it before the next rebuild; the list shows
 * each entry by its Detail text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// Finds a word in the code of the open function blocks and lists the matches; a double
    /// click selects the match in its editor. Any edit of a listed code searches again.
    /// </summary>
    public class TextFindWindow : UserControl
    {
        /// <summary>
        /// Gives access to the current project; when it or its Project is null, Initialize leaves
        /// the list empty.
        /// </summary>
        private IInteractionFacade ifparent;
        private TextBox tbword;
        private ListBox lbitems;
        private ObservableCollection<TextFindElement> items;

        public TextFindWindow(IInteractionFacade _ifparent)
        {
            ifparent = _ifparent;
            items = new ObservableCollection<TextFindElement>();
            tbword = new TextBox { Margin = new Thickness(4) };
            // Each keystroke reruns the whole search.
            tbword.TextChanged += (sender, e) => Initialize();
            // Bound to the observable collection, so the Clear and Add calls in Initialize update
            // the list directly.
            lbitems = new ListBox { Margin = new Thickness(4), ItemsSource = items, DisplayMemberPath = "Detail" };
            lbitems.MouseDoubleClick += OnItemDoubleClick;
            DockPanel panel = new DockPanel();
            // The text box is docked to the top, so the list, as the last child, fills the
            // remaining space.
            DockPanel.SetDock(tbword, System.Windows.Controls.Dock.Top);
            panel.Children.Add(tbword);
            panel.Children.Add(lbitems);
            Content = panel;
        }

        public IInteractionFacade IFParent { get { return ifparent; } }

        public string Word
        {
            get { return tbword.Text; }
            set { tbword.Text = value; }
        }

        public IList<TextFindElement> Items { get { return items; } }

        /// <summary>
        /// Searches the word again in every open function block.
        /// </summary>
        public void Initialize()
        {
            // Each old entry is disposed before it is dropped from the list.
            foreach (TextFindElement item in items)
                item.Dispose();
            items.Clear();
            string word = Word;
            // An empty word must stop here: IndexOf with "" returns the start index, so the step i
            // + 0 would never advance.
            if (word.Length == 0 || ifparent?.Project == null) return;
            foreach (FuncBlockViewModel view in ifparent.Project.FuncBlocks.OfType<FuncBlockModel>().Select(f => f.View).OfType<FuncBlockViewModel>())
            {
                string code = view.Code;
                // The ordinal, case-sensitive search resumes after the end of each match, so
                // matches never overlap: "aa" in "aaaa" gives offsets 0 and 2, not 0, 1 and 2.
                for (int i = code.IndexOf(word, StringComparison.Ordinal); i >= 0; i = code.IndexOf(word, i + word.Length, StringComparison.Ordinal))
                    items.Add(new TextFindElement(this, view, i, word));
            }
        }

        private void OnItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TextFindElement item = lbitems.SelectedItem as TextFindElement;
            // Selects the word's length from the match offset; a double click with nothing
            // selected does nothing.
            item?.View.SetOffset(item.Offset, item.Word.Length);
        }
    }
}
