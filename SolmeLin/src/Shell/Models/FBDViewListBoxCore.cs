/*
 * Holds one list entry's word and comment, its enabled and selected flags, and its links to the
 * owning FBDViewListBox and to the FBDViewListBoxItem that draws it. Setting IsSelected goes
 * through _SetIsSelected, which repaints the linked view and, only when selecting, reports the
 * entry to the parent.
 */
using System;

namespace SolmeLin.Shell.Models
{
    public class FBDViewListBoxCore : IDisposable
    {
        public FBDViewListBoxCore(object _word, object _comment)
        {
            this.word = _word;
            this.comment = _comment;
            this.isenable = true;
            this.isselected = false;
            this.view = null;
        }

        /// <summary>
        /// Clears the view link through the View setter, but leaves Parent and the selected flag as
        /// they are.
        /// </summary>
        public virtual void Dispose()
        {
            this.View = null;
            this.word = null;
            this.comment = null;
            this.isenable = false;
        }

        private object word;
        public virtual object Word { get { return this.word; } }
        private object comment;
        public virtual object Comment { get { return this.comment; } }
        private FBDViewListBox parent;
        public FBDViewListBox Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }
        private bool isenable;
        public virtual bool IsEnable
        {
            get { return this.isenable; }
            set { this.isenable = value; }
        }
        private bool isselected;
        public bool IsSelected
        {
            get { return this.isselected; }
            set { this._SetIsSelected(value); }
        }
        private FBDViewListBoxItem view;
        public FBDViewListBoxItem View
        {
            get { return this.view; }
            set { this.view = value; }
        }

        /// <summary>
        /// Deselecting only repaints. InvokeSelected runs on every set to true, even when the entry
        /// was already selected.
        /// </summary>
        protected void _SetIsSelected(bool value)
        {
            this.isselected = value;
            this.view?.InvalidateVisual();
            if (this.isselected)
                this.parent?.InvokeSelected(this);
        }
    }
}
