/*
 * Represents one search hit in the replace window: either a ladder instruction unit, or one
 * argument of a function-block unit. It exposes display text and raises change notifications for
 * IsSelected and Detail. Each constructor hooks events on the wrapped model, and Dispose unhooks
 * the same set, choosing by whether fbd is null, so Dispose must be called once the element leaves
 * the window. When the unit, its network or the FBD unit reports a change that ends the hit, the
 * element removes itself from a visible window, or otherwise asks the window to rebuild its list.
 */
using SolmeLin.Core.Models;
using System;
using System.ComponentModel;

namespace SolmeLin.Shell.Windows
{
    public class ReplaceElement : INotifyPropertyChanged, IDisposable
    {
        private ReplaceWindow parent;
        private LadderUnitModel unit;
        private FBDUnitModel fbd;
        /// <summary>
        /// Name of the FBD unit argument this hit refers to; null for ladder-unit hits.
        /// </summary>
        private String fbdarg;
        private Boolean isselected;

        public LadderUnitModel Unit
        {
            get { return unit; }
        }
        public FBDUnitModel FBD
        {
            get { return fbd; }
        }
        public String FBDArg
        {
            get { return fbdarg; }
        }
        public String Detail
        {
            get
            {
                // A null fbd marks a ladder-unit hit, so the whole instruction text is shown;
                // otherwise only the matched argument is formatted.
                if (fbd == null)
                {
                    return unit.ToInstString();
                }
                return fbd.ToArgString(fbdarg);
            }
        }
        /// <summary>
        /// Network and Diagram read through unit.Parent; for FBD hits unit is the FBD's Core, set
        /// in the second constructor.
        /// </summary>
        public String Network
        {
            get { return unit.Parent.ID.ToString(); }
        }
        public String Diagram
        {
            get { return unit.Parent.Parent.Name; }
        }
        public Boolean IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        /// <summary>
        /// Starts with an empty delegate so PropertyChanged can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public ReplaceElement(ReplaceWindow _parent, LadderUnitModel _unit)
        {
            parent = _parent;
            unit = _unit;
            if (unit != null)
            {
                unit.Changed += OnUnitChanged;
            }
            if (unit?.Parent != null)
            {
                unit.Parent.Changed += OnNetworkChanged;
            }
        }

        public ReplaceElement(ReplaceWindow _parent, FBDUnitModel _fbd, String _fbdarg)
        {
            parent = _parent;
            fbd = _fbd;
            fbdarg = _fbdarg;
            // Unit is also filled from the FBD's Core so that Unit, Network and Diagram have a
            // ladder unit to read.
            unit = _fbd?.Core;
            if (fbd != null)
            {
                fbd.Post += OnFBDUnitChanged;
            }
            if (fbd?.Parent != null)
            {
                fbd.Parent.UnitChanged += OnFBDNetworkChanged;
            }
        }

        public virtual void Dispose()
        {
            // Branches on fbd the same way the constructors chose their subscriptions, so only
            // handlers that were attached are detached.
            if (fbd == null)
            {
                if (unit != null)
                {
                    unit.Changed -= OnUnitChanged;
                }
                if (unit?.Parent != null)
                {
                    unit.Parent.Changed -= OnNetworkChanged;
                }
            }
            else
            {
                fbd.Post -= OnFBDUnitChanged;
                if (fbd.Parent != null)
                {
                    fbd.Parent.UnitChanged -= OnFBDNetworkChanged;
                }
            }
            // The handlers check parent for null, so clearing it makes any later call do nothing.
            parent = null;
            unit = null;
            fbd = null;
            fbdarg = null;
        }

        protected virtual void InvokePropertyChanged(String propertyname)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        protected virtual void OnNetworkChanged(LadderNetworkModel sender, LadderNetworkChangedEventArgs e)
        {
            if (e.Action == LadderNetworkActions.REMOVE && parent != null)
            {
                // A visible window drops just this row; a hidden one rebuilds its whole list with
                // Initialize(true).
                if (parent.IsVisible)
                {
                    parent.Remove(this);
                    return;
                }
                parent.Initialize(true);
            }
        }

        protected virtual void OnUnitChanged(LadderUnitModel sender, LadderUnitChangedEventArgs e)
        {
            switch (e.Action)
            {
                case LadderUnitAction.REMOVE:
                    if (parent == null) return;
                    if (parent.IsVisible)
                    {
                        parent.Remove(this);
                        return;
                    }
                    parent.Initialize(true);
                    break;
                case LadderUnitAction.UPDATE:
                    // An update keeps the hit but may change its text, so bindings on Detail are
                    // told to refresh.
                    InvokePropertyChanged("Detail");
                    break;
            }
        }

        protected virtual void OnFBDNetworkChanged(Object sender, FBDUnitEventArgs e)
        {
        }

        protected virtual void OnFBDUnitChanged(Object sender, FBDUnitEventArgs e)
        {
            // Any Post from the FBD unit is handled like removal of the hit.
            if (parent != null)
            {
                if (parent.IsVisible)
                {
                    parent.Remove(this);
                    return;
                }
                parent.Initialize(true);
            }
        }
    }
}
