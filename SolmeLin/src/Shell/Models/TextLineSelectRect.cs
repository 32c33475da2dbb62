/*
 * Tracks the single-cell cursor of a SelectRectCore for a TextLineDiagramViewModel.
 * TextLineSelectRectInfo attaches to one core at a time. On each change of the core's Current
 * property it snapshots the cursor into a TextLineSelectRect, keeps the previous snapshot, and
 * calls the parent's Update. TextLineSelectRect decides whether a text line holds the cursor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace SolmeLin.Shell.Models
{
    public class TextLineSelectRectInfo : IDisposable
    {
        private bool isdisposed;
        private TextLineDiagramViewModel parent;
        private SelectRectCore core;

        private TextLineSelectRect oldrect;
        private TextLineSelectRect newrect;

        public TextLineSelectRectInfo(TextLineDiagramViewModel _parent)
        {
            parent = _parent;
        }
        public bool IsDisposed { get { return isdisposed; } }
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            // Detaches from the core through the setter before dropping the parent.
            Core = null;
            parent = null;
        }
        public TextLineDiagramViewModel Parent { get { return parent; } }
        public SelectRectCore Core
        {
            get { return core; }
            set
            {
                // The old core is unsubscribed, both snapshots are cleared and its TextView is
                // released. A new core gets both snapshots set to its current cursor, so OldRect
                // is never null while attached. The core is stored before TextView is assigned, so
                // a nested set with the same core returns at this check.
                if (core == value) return;
                else
                {
                    SelectRectCore oldcore = core;
                    core = null;
                    if (oldcore != null)
                    {
                        oldcore.PropertyChanged -= OnCorePropertyChanged;
                        oldrect = null;
                        newrect = null;
                        if (oldcore.TextView != null)
                            oldcore.TextView = null;
                    }
                    core = value;
                    if (core != null)
                    {
                        core.PropertyChanged += OnCorePropertyChanged;
                        oldrect = new TextLineSelectRect(core);
                        newrect = new TextLineSelectRect(core);
                        if (core.TextView != this) core.TextView = this;
                    }
                }
            }
        }
        public TextLineSelectRect OldRect { get { return oldrect; } }
        public TextLineSelectRect NewRect { get { return newrect; } }

        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes of Current move the cursor snapshots; all other property changes are
            // ignored.
            if (e.PropertyName.Equals("Current"))
            {
                oldrect = newrect;
                newrect = new TextLineSelectRect(core);
                parent?.Update(this);
            }
        }
    }

    public class TextLineSelectRect
    {
        private int netid;
        private int x, y;
        private bool isnewnetwork;

        public TextLineSelectRect(SelectRectCore _core)
        {
            // A core with no parent network is recorded as network -1.
            netid = _core.Parent != null ? _core.Parent.ID : -1;
            x = _core.X;
            y = _core.Y;
            isnewnetwork = _core.IsNewNetwork;
        }
        public TextLineSelectRect(int _netid, int _x, int _y)
        {
            netid = _netid;
            x = _x;
            y = _y;
            isnewnetwork = false;
        }
        public int NetID { get { return netid; } }
        public int X { get { return x; } }
        public int Y { get { return y; } }
        public bool IsNewNetwork { get { return isnewnetwork; } }

        public bool Contain(TextLineBaseInfo info)
        {
            // A new-line entry without a network matches only when the cursor is on a new network.
            if (info.Type == TextLineBaseInfo.Types.NewLine && info.Network == null)
                return isnewnetwork;
            // With LadderXCapacity 10 and RowEx 1, the line covers x from 20 to 29. The cursor
            // must be in that span, on the same network ID and row, and not on a new network.
            int l1 = Global.GlobalSetting.LadderXCapacity * (info.RowEx + 1);
            int r1 = Global.GlobalSetting.LadderXCapacity * (info.RowEx + 2) - 1;
            if (x >= l1 && x <= r1 && !isnewnetwork && info.Network?.ID == netid && info.Row == y) return true;
            return false;
        }
    }
}
