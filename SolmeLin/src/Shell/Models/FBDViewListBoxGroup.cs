/*
 * Models a named group of list entries and keeps an optional FBDViewListBoxGroupButton in step
 * with it. Icon, checked icon, enabled state and button all go through protected setters that push
 * the value onto the attached button, so the button shows the group's name as its tooltip and the
 * group's icons as its content. The button is visible only while the group is enabled and Priority
 * is zero. Changing IsEnable also moves the parent list box's SelectedGroup: away from a group
 * that becomes disabled, or onto a group that is enabled while nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SolmeLin.Shell.Models
{
    public class FBDViewListBoxGroup : IDisposable
    {       
        public FBDViewListBoxGroup(string _name)
        {
            this.name = _name;
            this.icon = null;
            this.priority = 0;
            this.isenable = true;
            this.items = new List<FBDViewListBoxCore>();
        }

        /// <summary>
        /// Detaching through _SetButton resets and collapses the old button. Name is nulled
        /// directly, while Priority and IsEnable keep their values.
        /// </summary>
        public virtual void Dispose()
        {
            this._SetButton(null);
            this._SetIcon(null);
            this._SetIconChecked(null);
            this._SetParent(null);
            this.name = null;
            this.icon = null;
            this.items = null;
        }

        private string name;
        public virtual string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        private object icon;
        public object Icon
        {
            get { return this.icon; }
            set { this._SetIcon(value); }
        }
        private object iconchecked;
        public object IconChecked
        {
            get { return this.iconchecked; }
            set { this._SetIconChecked(value); }
        }
        private int priority;
        public int Priority
        {
            get { return this.priority; }
            // Changing Priority does not touch the button's visibility. Visibility is recomputed
            // only when a button is attached or IsEnable is set.
            set { this.priority = value; }
        }
        private FBDViewListBox parent;
        public FBDViewListBox Parent
        {
            get { return this.parent; }
            set { this._SetParent(value); }
        }
        private FBDViewListBoxGroupButton button;
        public FBDViewListBoxGroupButton Button
        {
            get { return this.button; }
            set { this._SetButton(value); }
        }
        private bool isenable;
        public bool IsEnable
        {
            get { return this.isenable; }
            set { this._SetIsEnable(value); }
        }
        private List<FBDViewListBoxCore> items;
        public List<FBDViewListBoxCore> Items { get { return this.items; } }

        protected void _SetParent(FBDViewListBox value)
        {
            this.parent = value;
        }
        /// <summary>
        /// The old button loses its group link, tooltip and contents and is collapsed before the
        /// new one takes them, so a replaced button keeps nothing of this group.
        /// </summary>
        protected void _SetButton(FBDViewListBoxGroupButton value)
        {
            if (this.button != null)
            {
                this.button.Core = null;
                this.button.ToolTip = null;
                this.button.DefaultContent = null;
                this.button.CheckedContent = null;
                this.button.Visibility = Visibility.Collapsed;
            }
            this.button = value;
            if (this.button != null)
            {
                this.button.Core = this;
                this.button.ToolTip = this.name;
                this.button.DefaultContent = this.icon;
                this.button.CheckedContent = this.iconchecked;
                // Example: an enabled group with Priority 0 shows its button, while Priority 2 or
                // a disabled group collapses it.
                this.button.Visibility = this.isenable && this.priority == 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        protected void _SetIcon(object value)
        {
            this.icon = value;
            if (this.button != null)
                this.button.DefaultContent = value;
        }
        protected void _SetIconChecked(object value)
        {
            this.iconchecked = value;
            if (this.button != null)
                this.button.CheckedContent = value;
        }
        protected void _SetIsEnable(bool value)
        {
            this.isenable = value;
            if (this.button != null)
                this.button.Visibility = this.isenable && this.priority == 0 ? Visibility.Visible : Visibility.Collapsed;
            // A selected group that becomes disabled hands the selection to the first enabled
            // group with Priority above zero, or to null if no group matches.
            if (this.parent != null && !this.isenable && this.parent.SelectedGroup == this)
                this.parent.SelectedGroup = this.parent.Groups.FirstOrDefault(g => { return g.IsEnable && g.Priority > 0; });
            // A group that becomes enabled takes the selection only when the parent has none.
            if (this.parent != null && this.isenable && this.parent.SelectedGroup == null)
                this.parent.SelectedGroup = this;
        }
    }
}
