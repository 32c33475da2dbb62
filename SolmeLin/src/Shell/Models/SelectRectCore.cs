using System;
using System.ComponentModel;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The single-cell cursor of a ladder diagram: a network and a cell (X counted across
    /// extension rows), or the line that adds a new network. Every move raises "Current".
    /// </summary>
    public class SelectRectCore : ISelectRectCore, INotifyPropertyChanged, IDisposable
    {
        private bool isdisposed;
        private TextLineSelectRectInfo textview;
        private LadderNetworkModel parent;
        private int x, y;
        private bool isnewnetwork;

        public SelectRectCore()
        {
        }

        public bool IsDisposed { get { return isdisposed; } }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            TextView = null;
            parent = null;
            PropertyChanged = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Two-way link kept in step with TextLineSelectRectInfo.Core.
        /// </summary>
        public TextLineSelectRectInfo TextView
        {
            get { return textview; }
            set
            {
                if (textview == value) return;
                TextLineSelectRectInfo old = textview;
                textview = null;
                if (old != null && old.Core != null) old.Core = null;
                textview = value;
                if (textview != null && textview.Core != this) textview.Core = this;
            }
        }

        public LadderNetworkModel Parent { get { return parent; } }
        public int X { get { return x; } }
        public int Y { get { return y; } }
        public bool IsNewNetwork { get { return isnewnetwork; } }

        /// <summary>
        /// The unit under the cursor, null on an empty cell or the new-network line.
        /// </summary>
        public LadderUnitModel Current
        {
            get { return isnewnetwork ? null : parent?.GetChild(x, y); }
        }

        public void Move(LadderNetworkModel _parent, int _x, int _y)
        {
            parent = _parent;
            x = _x;
            y = _y;
            isnewnetwork = false;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Current"));
        }

        /// <summary>
        /// Puts the cursor on the line that adds a new network.
        /// </summary>
        public void MoveToNewNetwork()
        {
            parent = null;
            x = 0;
            y = 0;
            isnewnetwork = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Current"));
        }
    }
}
