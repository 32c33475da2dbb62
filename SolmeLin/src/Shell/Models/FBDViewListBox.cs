/*
 * Keeps a list of groups and shows the entries of the selected group, filtered by InputText and
 * capped at MaxItemCount. Changing the group or the text rebuilds the visual rows through _Update,
 * which also drops a selection that is no longer shown and flags the first shown entry. The
 * entries report mouse activity through the Invoke* methods. A Click is raised only when the mouse
 * goes down and up on the same entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The completion list of the property text box: a row of group buttons and the entries of
    /// the selected group that begin with the typed text (InputText). One entry is selected; a
    /// click on an entry raises Click.
    /// </summary>
    public class FBDViewListBox : UserControl
    {
        /// <summary>
        /// Upper bound on shown entries; with 30 matching words only the first 16 in group order
        /// appear.
        /// </summary>
        public static int MaxItemCount = 16;

        private List<FBDViewListBoxGroup> groups;
        private FBDViewListBoxGroup selectedgroup;
        /// <summary>
        /// Assigned a non-null value only in InvokeSelected; _Update and ClearGroups can reset it
        /// to null.
        /// </summary>
        private FBDViewListBoxCore selecteditem;
        /// <summary>
        /// Entry under a mouse press; it must still match on mouse up for Click to fire.
        /// </summary>
        private FBDViewListBoxCore presseditem;
        private string inputtext;
        private FBDViewListBoxAlignment alignment;
        private StackPanel sp_buttons;
        private StackPanel sp_items;

        public FBDViewListBox()
        {
            groups = new List<FBDViewListBoxGroup>();
            inputtext = string.Empty;
            alignment = FBDViewListBoxAlignment.RightDown;
            sp_buttons = new StackPanel() { Orientation = Orientation.Horizontal };
            sp_items = new StackPanel() { Orientation = Orientation.Vertical };
            StackPanel sp = new StackPanel() { Orientation = Orientation.Vertical };
            sp.Children.Add(sp_buttons);
            sp.Children.Add(sp_items);
            Content = new Border()
            {
                Child = sp,
                Background = Brushes.White,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1)
            };
        }

        public IEnumerable<FBDViewListBoxGroup> Groups { get { return groups; } }

        public FBDViewListBoxAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        /// <summary>
        /// Each group gets its own toggle button. The first enabled group added while none is
        /// selected becomes the selected one, so disabled groups are skipped until an enabled one
        /// arrives.
        /// </summary>
        public void AddGroup(FBDViewListBoxGroup group)
        {
            groups.Add(group);
            group.Parent = this;
            foreach (FBDViewListBoxCore item in group.Items)
                item.Parent = this;
            FBDViewListBoxGroupButton button = new FBDViewListBoxGroupButton();
            button.Click += (s, e) => SelectedGroup = ((FBDViewListBoxGroupButton)s).Core;
            sp_buttons.Children.Add(button);
            group.Button = button;
            if (selectedgroup == null && group.IsEnable)
                SelectedGroup = group;
        }

        public void ClearGroups()
        {
            foreach (FBDViewListBoxGroup group in groups)
            {
                foreach (FBDViewListBoxCore item in group.Items)
                    item.Dispose();
                group.Dispose();
            }
            groups.Clear();
            sp_buttons.Children.Clear();
            sp_items.Children.Clear();
            selectedgroup = null;
            selecteditem = null;
        }

        /// <summary>
        /// A null value unchecks every button and leaves the list empty, because VisibleItems then
        /// yields nothing.
        /// </summary>
        public FBDViewListBoxGroup SelectedGroup
        {
            get { return selectedgroup; }
            set
            {
                selectedgroup = value;
                foreach (FBDViewListBoxGroup group in groups)
                    if (group.Button != null)
                        group.Button.IsChecked = group == value;
                _Update();
            }
        }

        public FBDViewListBoxCore SelectedItem { get { return selecteditem; } }

        /// <summary>
        /// The text typed so far; the list keeps the entries that begin with it.
        /// </summary>
        public string InputText
        {
            get { return inputtext; }
            // Null becomes the empty string, and every word starts with it, so clearing the text
            // shows the whole group again.
            set { inputtext = value ?? string.Empty; _Update(); }
        }

        public IEnumerable<FBDViewListBoxCore> VisibleItems
        {
            get
            {
                if (selectedgroup == null)
                    return new FBDViewListBoxCore[0];
                // Lazy query: each enumeration filters anew. The match is case-insensitive, so
                // with input "ad" the words "ADD" and "add2" pass but "AND" does not.
                return selectedgroup.Items.Where(i => i.IsEnable &&
                    i.Word != null && i.Word.ToString().StartsWith(inputtext, StringComparison.CurrentCultureIgnoreCase))
                    .Take(MaxItemCount);
            }
        }

        private void _Update()
        {
            sp_items.Children.Clear();
            foreach (FBDViewListBoxCore item in VisibleItems)
                sp_items.Children.Add(new FBDViewListBoxItem() { DataContext = item });
            // The selection is dropped when filtering hides it, for example typing "s" while "ADD"
            // is selected.
            if (selecteditem != null && !VisibleItems.Contains(selecteditem))
            {
                selecteditem.IsSelected = false;
                selecteditem = null;
            }
            // The first entry is only flagged here; selecteditem itself changes in InvokeSelected.
            FBDViewListBoxCore first = VisibleItems.FirstOrDefault();
            if (selecteditem == null && first != null)
                first.IsSelected = true;
        }

        /// <summary>
        /// Moves the selection by step among the shown entries.
        /// </summary>
        public void MoveSelection(int step)
        {
            List<FBDViewListBoxCore> items = VisibleItems.ToList();
            if (items.Count == 0)
                return;
            // IndexOf gives -1 when nothing shown is selected. So with 3 entries and no selection,
            // step 1 gives index 0 and step -1 is clamped to 0. From index 2, step 1 stays at 2.
            int index = Math.Max(0, Math.Min(items.Count - 1, items.IndexOf(selecteditem) + step));
            items[index].IsSelected = true;
        }

        /// <summary>
        /// Keeps at most one entry flagged by clearing the previous one before recording the new
        /// one.
        /// </summary>
        public void InvokeSelected(FBDViewListBoxCore item)
        {
            if (selecteditem != null && selecteditem != item)
                selecteditem.IsSelected = false;
            selecteditem = item;
        }

        public void InvokeMouseEnter(FBDViewListBoxCore item)
        {
            item.IsSelected = true;
        }

        /// <summary>
        /// Leaving an entry cancels its press, so pressing on one entry and releasing on another
        /// raises no Click.
        /// </summary>
        public void InvokeMouseLeave(FBDViewListBoxCore item)
        {
            presseditem = null;
        }

        public void InvokeMouseMove(FBDViewListBoxCore item)
        {
            if (!item.IsSelected)
                item.IsSelected = true;
        }

        public void InvokeMouseDown(FBDViewListBoxCore item)
        {
            presseditem = item;
        }

        public void InvokeMouseUp(FBDViewListBoxCore item)
        {
            if (presseditem == item)
                Click?.Invoke(this, new FBDViewListBoxClickEventArgs(item));
            presseditem = null;
        }

        public event FBDViewListBoxClickEventHandler Click;
    }
}
