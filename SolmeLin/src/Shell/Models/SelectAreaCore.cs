using System;
using System.Windows;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The multi-cell selection of a ladder diagram: a rectangle inside one network (SelectRange,
    /// X counted across extension rows) or a run of whole networks (SelectCross). The origin is the
    /// cell where the selection began and Move gives the opposite corner. Every change raises
    /// SelectionChanged.
    /// </summary>
    public class SelectAreaCore : ISelectAreaCore, IDisposable
    {
        public enum Status
        {
            NotSelected,
            SelectRange,
            SelectCross
        }

        private bool isdisposed;
        private TextLineSelectAreaInfo textview;
        private Status state;
        private int netorigin, xorigin, yorigin;
        private int netstart, netend, xstart, xend, ystart, yend;

        public SelectAreaCore()
        {
            state = Status.NotSelected;
        }

        public bool IsDisposed { get { return isdisposed; } }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            TextView = null;
            SelectionChanged = null;
        }

        public event RoutedEventHandler SelectionChanged;

        /// <summary>
        /// Two-way link kept in step with TextLineSelectAreaInfo.Core.
        /// </summary>
        public TextLineSelectAreaInfo TextView
        {
            get { return textview; }
            set
            {
                if (textview == value) return;
                TextLineSelectAreaInfo old = textview;
                textview = null;
                if (old != null && old.Core != null) old.Core = null;
                textview = value;
                if (textview != null && textview.Core != this) textview.Core = this;
            }
        }

        public Status State { get { return state; } }
        public int NetStart { get { return netstart; } }
        public int NetEnd { get { return netend; } }
        public int XStart { get { return xstart; } }
        public int XEnd { get { return xend; } }
        public int YStart { get { return ystart; } }
        public int YEnd { get { return yend; } }

        /// <summary>
        /// Starts a selection at one cell; nothing is selected until Move.
        /// </summary>
        public void Set(int netid, int x, int y)
        {
            netorigin = netid;
            xorigin = x;
            yorigin = y;
        }

        /// <summary>
        /// Stretches the selection from the origin to (netid, x, y), with the bounds in order. In
        /// the origin's network this selects cells, across networks it selects whole networks.
        /// </summary>
        public void Move(int netid, int x, int y)
        {
            netstart = Math.Min(netorigin, netid);
            netend = Math.Max(netorigin, netid);
            xstart = Math.Min(xorigin, x);
            xend = Math.Max(xorigin, x);
            ystart = Math.Min(yorigin, y);
            yend = Math.Max(yorigin, y);
            state = netstart == netend ? Status.SelectRange : Status.SelectCross;
            InvokeSelectionChanged();
        }

        public void Release()
        {
            if (state == Status.NotSelected) return;
            state = Status.NotSelected;
            InvokeSelectionChanged();
        }

        private void InvokeSelectionChanged()
        {
            SelectionChanged?.Invoke(this, new RoutedEventArgs());
        }
    }
}
