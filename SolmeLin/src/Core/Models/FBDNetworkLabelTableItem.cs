/*
 * Shows one global label entry inside a single network. Label, address and comment are passed
 * through to the wrapped global item, and its notifications are raised again here. The item also
 * holds the first value model in the network that uses the label. It listens to that value's
 * store, sending changes to the view above the network model, and shows the store's display value.
 * The store's visual reference count includes this item only while both a store and a view line
 * are attached.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using System.Windows;

using SolmeLin.Shell.Models;


namespace SolmeLin.Core.Models
{
    public class FBDNetworkLabelTableItem : IFBDLabelTableItem, IDisposable, INotifyPropertyChanged
    {
        #region Construction & Deconstruction
        /// <summary>
        /// The global item must not be null, because its event is subscribed right away.
        /// </summary>
        public FBDNetworkLabelTableItem(FBDNetworkModel _parent, FBDGlobalLabelTableItem _core)
        {
            parent = _parent;

            core = _core;
            refcount = 0;

            core.PropertyChanged += OnCorePropertyChanged;
        }

        /// <summary>
        /// Clearing the first value goes through _SetFirstValue, so the store is unhooked and its
        /// visual count given back before the global item is dropped.
        /// </summary>
        public void Dispose()
        {
            _SetFirstValue(null);
            core.PropertyChanged -= OnCorePropertyChanged;

            parent = null;
            core = null;

            refcount = 0;
        }

        #endregion

        #region Elements Management

        private FBDNetworkModel parent;
        public FBDNetworkModel Parent
        {
            get
            {
                return parent;
            }
        }

        private FBDGlobalLabelTableItem core;
        public FBDGlobalLabelTableItem Core
        {
            get
            {
                return core;
            }
        }

        public string Label
        {
            get
            {
                // The global item is null only after Dispose; reads then return "<null>" and
                // writes are ignored.
                return core?.Label ?? "<null>";
            }
            set
            {   
                if (core != null)
                {
                    core.Label = value;
                }
            }
        }

        public string Address
        {
            get
            {
                return core?.Address ?? "<null>";
            }
            set
            {
                if (core != null)
                {
                    core.Address = value;
                }
            }
        }

        public string Comment
        {
            get
            {
                return core?.Comment ?? "<null>";
            }
            set
            {   
                if (core != null)
                {
                    core.Comment = value;
                }
            }
        }

        private FBDValueModel firstvalue;
        public FBDValueModel FirstValue
        {
            get
            {
                return firstvalue;
            }
            set
            {
                _SetFirstValue(value);
            }
        }

        private object view;
        public FBDViewTableLine View
        {
            get
            {
                return view as FBDViewTableLine;
            }
            set
            {
                _SetView(value);
            }
        }

        public string ShowValue
        {
            get
            {
                // Returns empty when there is no first value, no value model or no store.
                return firstvalue?.VM?.Store?.ShowValue ?? string.Empty;
            }
            set
            {
                // With no store attached, the written text is dropped.
                if (firstvalue?.VM?.Store != null)
                {
                    firstvalue.VM.Store.Write(value, false, ValueModel.Types.NULL);
                }
            }
        }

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

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        private int time;
        public int Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        #endregion

        #region Behaviors
        /// <summary>
        /// The Dec/Inc pair counts this item only when a store and a view are both present, and
        /// callers call Dec before a change and Inc after it. For example, with a view set,
        /// switching from store A to store B lowers A by one and raises B by one; with no view,
        /// neither count moves.
        /// </summary>
        protected void _VisualRefDec()
        {
            if (firstvalue?.VM?.Store != null && view != null)
            {
                firstvalue.VM.Store.VisualRefNum -= 1;
            }
        }

        protected void _VisualRefInc()
        {
            if (firstvalue?.VM?.Store != null && view != null)
            {
                firstvalue.VM.Store.VisualRefNum += 1;
            }
        }

        /// <summary>
        /// The order is: give back the count, unhook the old store, swap, hook the new store, add
        /// the count. Reversing these steps would change the count on the wrong store. ShowValue is
        /// raised because its source may have changed.
        /// </summary>
        protected void _SetFirstValue(FBDValueModel value)
        {
            _VisualRefDec();
            if (firstvalue?.VM?.Store != null)
            {
                _HookStore(false);
            }
            firstvalue = value;
            if (firstvalue?.VM?.Store != null)
            {
                _HookStore(true);
            }
            _VisualRefInc();

            IvProp("ShowValue");
        }

        /// <summary>
        /// Setting the view to null only gives back the old count; attaching a view only adds one.
        /// </summary>
        protected void _SetView(FBDViewTableLine value)
        {
            _VisualRefDec();

            view = value;

            _VisualRefInc();
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void IvProp(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Passes these three property names on unchanged, so bindings on this item follow edits to
        /// the global entry.
        /// </summary>
        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Label":
                case "Address":
                case "Comment":
                    IvProp(e.PropertyName);
                    break;
            }
        }

        /// <summary>
        /// The store's event is a WPF delegate; it is joined here, apart, so that the methods that
        /// call this load where WPF is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _HookStore(bool hook)
        {
            if (hook)
                firstvalue.VM.Store.ValueChanged += OnFirstValueChanged;
            else
                firstvalue.VM.Store.ValueChanged -= OnFirstValueChanged;
        }

        /// <summary>
        /// Does nothing if the network model, its parent or that parent's view is missing.
        /// </summary>
        private void OnFirstValueChanged(object sender, RoutedEventArgs e)
        {
            parent?.Parent?.View?.InvokeValueChanged(this);
        }
        #endregion
    }
}
