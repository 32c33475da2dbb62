/*
 * Keeps one global label entry: a label and comment, optionally bound to a value that supplies its
 * address. When bound, Label and Comment read and write the value's Alias and Comment; when
 * unbound, they use the entry's own fields. Label and address changes are first checked by the
 * parent project, which can reject them, and are then wrapped in MoveLabel_Begin and
 * MoveLabel_End. The entry listens to the bound value and raises Alias edits as Label and Comment
 * edits as Comment.
 */
using System;

using System.ComponentModel;

using System.Runtime.CompilerServices;

using System.Windows;


namespace SolmeLin.Core.Models
{
    public class FBDGlobalLabelTableItem : IFBDLabelTableItem, IDisposable, INotifyPropertyChanged
    {
        #region Construction & Deconstruction

        /// <summary>
        /// Creates an unbound entry that holds only a label.
        /// </summary>
        public FBDGlobalLabelTableItem(IProjectModel _parent, string _label)
        {
            parent = _parent;

            core = null;
            label = _label;
            comment = null;

            refcount = 0;
        }

        /// <summary>
        /// Subscribing here lets alias and comment edits made on the value show up as this entry's
        /// notifications; a null value leaves the entry unbound.
        /// </summary>
        public FBDGlobalLabelTableItem(IProjectModel _parent, IValueInfo _core)
        {
            parent = _parent;

            core = _core;
            if (core != null)
            {
                core.PropertyChanged += OnCorePropertyChanged;
            }
            label = null;
            comment = null;

            refcount = 0;
        }

        /// <summary>
        /// Unsubscribes so the value no longer refers to this entry, then drops the parent and the
        /// value.
        /// </summary>
        public void Dispose()
        {
            if (core != null)
            {
                core.PropertyChanged -= OnCorePropertyChanged;
            }

            parent = null;
            core = null;

            refcount = 0;
        }

        #endregion

        #region Elements Management

        private IProjectModel parent;
        public IProjectModel Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Looked up through the parent on each read, so it is null once the entry is disposed.
        /// </summary>
        public IValueManager ValueManager
        {
            get
            {
                return parent?.ValueManager;
            }
        }

        private IValueInfo core;
        public IValueInfo Core
        {
            get
            {
                return core;
            }
            // Assigns the value and raises only Core; moving the alias and comment across and the
            // parent's Begin/End calls happen only when Address is set.
            set
            {
                core = value;
                IvProp("Core");
            }
        }

        private string label;
        public string Label
        {
            get
            {
                // The bound value's alias takes precedence over the local field; the result is
                // never null.
                return core?.Alias ?? (label ?? string.Empty);
            }
            set
            {
                _SetLabel(value);
            }
        }

        public string Address
        {
            get
            {
                return core?.OriginName ?? string.Empty;
            }
            set
            {
                _SetAddress(value);
            }
        }

        private string comment;
        public string Comment
        {
            get
            {
                return core?.Comment ?? (comment ?? string.Empty);
            }
            set
            {
                // Writes to the same place the getter reads from, so the new text is read back at
                // once.
                if (core != null)
                {
                    core.Comment = value;
                }
                else
                {
                    comment = value;
                }

                IvProp("Comment");
            }
        }

        /// <summary>
        /// A global entry has no live value to show, so reads are always empty and writes are
        /// dropped.
        /// </summary>
        public string ShowValue
        {
            get
            {
                return string.Empty;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// This class never changes the count itself; it is only reset to zero on construction and
        /// on Dispose.
        /// </summary>
        private int refcount;
        public int RefCount
        {
            get
            {
                return refcount;
            }
            set
            {
                refcount = value;
            }
        }

        #endregion

        #region Behaviors

        /// <summary>
        /// If the parent rejects the label, nothing changes and no notification is raised.
        /// </summary>
        private void _SetLabel(string value)
        {
            if (parent.MoveLabel_Assert_Label(this, value) == false)
            {
                return;
            }

            parent.MoveLabel_Begin(this);
            if (core != null)
            {
                core.Alias = value;
            }
            else
            {
                label = value;
            }
            IvProp("Label");
            parent.MoveLabel_End(this);
        }

        private void _SetCore(IValueInfo value)
        {
            parent.MoveLabel_Begin(this);

            // Both values are read before the swap because their getters go through the current
            // value.
            string _label = Label;
            string _comment = Comment;

            if (core != null)
            {
                core.PropertyChanged -= OnCorePropertyChanged;
                // Clears the old value so it stops carrying this entry's alias and comment.
                core.Comment = core.Alias = string.Empty;
            }
            core = value;
            // An empty label leaves the new value's own alias in place, so Label is raised because
            // the text shown may change.
            if (_label.Length > 0)
            {
                core.Alias = _label;
            }
            else
            {
                IvProp("Label");
            }
            if (_comment.Length > 0)
            {
                core.Comment = _comment;
            }
            else
            {
                IvProp("Comment");
            }
            core.PropertyChanged += OnCorePropertyChanged;
            IvProp("Core");
            IvProp("Address");
            
            parent.MoveLabel_End(this);
        }

        private void _SetAddress(string value)
        {
            // With no value manager there is nothing to resolve the address against, so the call
            // does nothing.
            if (ValueManager == null)
            {
                return;
            }

            // An empty address unbinds the entry, which keeps its label and comment (it gives its
            // address up to another label).
            if (string.IsNullOrEmpty(value))
            {
                if (core != null)
                {
                    parent.MoveLabel_Begin(this);
                    // The label and comment are copied into the local fields before the value is
                    // released, because the getters fall back to those fields afterwards.
                    label = Label;
                    comment = Comment;
                    core.PropertyChanged -= OnCorePropertyChanged;
                    core.Comment = core.Alias = string.Empty;
                    core = null;
                    IvProp("Core");
                    IvProp("Address");
                    parent.MoveLabel_End(this);
                }
                return;
            }

            if (parent.MoveLabel_Assert_Address(this, value) == false)
            {
                return;
            }
            
            // An unknown address (null or EmptyInfo), or the value that is already bound, leaves
            // the entry unchanged.
            var valueinfo = ValueManager[value];
            if (valueinfo == null || valueinfo == ValueManager.EmptyInfo || valueinfo == core)
            {
                return;
            }

            _SetCore(valueinfo);
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void IvProp(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Only Alias and Comment are passed on; other property names from the value are ignored.
        /// </summary>
        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Alias":
                    IvProp("Label");
                    break;
                case "Comment":
                    IvProp("Comment");
                    break;
            }
        }

        #endregion
    }
}
