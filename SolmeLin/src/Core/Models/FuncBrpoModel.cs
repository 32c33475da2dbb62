/*
 * Models a breakpoint tied to a function block and a table row, raising PropertyChanged from each
 * scalar setter so bound views refresh. The Parent and Element setters keep two-way links
 * consistent: they clear the old partner's back-reference, then point the new partner back at this
 * object. Dispose clears the active and enabled flags, raising their notifications, before
 * dropping the parent.
 */
using SolmeLin.Core.Simulate;
using SolmeLin.Shell.Windows;
using System;
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    public class FuncBrpoModel : IBreakpoint, INotifyPropertyChanged, IDisposable
    {
        #region Attributes

        private FuncBlock parent;
        private int address;
        private bool isenable;
        private bool isactive;
        private BreakpointCursor cursor;
        private FuncBrpoTableElement element;

        #endregion
        #region Events

        /// <summary>
        /// Starts with an empty handler so the setters can invoke PropertyChanged without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler((a,b)=> { });

        #endregion
        #region Constructors

        public FuncBrpoModel(FuncBlock _parent)
        {
            parent = _parent;
        }

        #endregion
        #region Properties

        public void Dispose()
        {
            IsActive = false;
            IsEnable = false;
            // Writes the field rather than the Parent setter, so the block's Breakpoint
            // back-reference is not cleared here.
            parent = null;
        }

        public FuncBlock Parent
        {
            get { return parent; }
            set
            {
                if (parent != value)
                {
                    var o = parent;
                    // The field is nulled before the old block is updated, so if that block's
                    // setter writes null back into Parent, the inequality check sees no change and
                    // stops.
                    parent = null;
                    if (o != null)
                    {
                        if (o.Breakpoint != null)
                            o.Breakpoint = null;
                    }
                    parent = value;
                    if (parent != null)
                    {
                        // Only assigns when the block does not already point here, so a mutual
                        // setter call ends after one round.
                        if (parent.Breakpoint != this)
                            parent.Breakpoint = this;
                    }
                }
            }
        }
        public int Address
        {
            get { return address; }
            set
            {
                address = value;
                // Raised on every set, even when the value is unchanged.
                PropertyChanged(this, new PropertyChangedEventArgs("Address"));
            }
        }
        public bool IsEnable
        {
            get { return isenable; }
            set
            {
                isenable = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsEnable"));
            }
        }
        public bool IsActive
        {
            get { return isactive; }
            set
            {
                isactive = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsActive"));
            }
        }
        public BreakpointCursor Cursor
        {
            get { return cursor; }
            set
            {
                cursor = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Cursor"));
            }
        }
        public FuncBrpoTableElement Element
        {
            get { return element; }
            set
            {
                if (element != value)
                {
                    var o = element;
                    // Same unlink-then-link order as Parent, for the same reason.
                    element = null;
                    if (o != null)
                    {
                        if (o.Parent != null)
                            o.Parent = null;
                    }
                    element = value;
                    if (element != null)
                    {
                        if (element.Parent != this)
                            element.Parent = this;
                    }
                }
            }
        }

        #endregion

    }
}
