/*
 * Tracks range or cross selections made through a SelectAreaCore and reports them to a
 * TextLineDiagramViewModel. TextLineSelectAreaInfo attaches to one core at a time. On each
 * selection change it snapshots the selection into a TextLineSelectArea, keeps the previous
 * snapshot, and calls the parent's Update. TextLineSelectArea answers whether a given text line
 * falls inside the selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SolmeLin.Shell.Models
{
    public class TextLineSelectAreaInfo
    {
        private bool isdisposed;
        private TextLineDiagramViewModel parent;
        private SelectAreaCore core;

        private TextLineSelectArea oldarea;
        private TextLineSelectArea newarea;

        public TextLineSelectAreaInfo(TextLineDiagramViewModel _parent)
        {
            parent = _parent;
        }
        public bool IsDisposed { get { return isdisposed; } }
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            parent = null;
        }
        public TextLineDiagramViewModel Parent { get { return parent; } }
        public SelectAreaCore Core
        {
            get { return core; }
            set
            {
                // Setting the same core again does nothing. The field is cleared before detaching
                // and set before attaching, so a nested set of Core triggered by the TextView
                // assignments returns at this check.
                if (core == value) return;
                else
                {
                    SelectAreaCore oldcore = core;
                    core = null;
                    if (oldcore != null)
                    {
                        oldcore.SelectionChanged -= OnCoreSelectionChanged;
                        if (oldcore.TextView != null)
                            oldcore.TextView = null;
                    }
                    core = value;
                    if (core != null)
                    {
                        core.SelectionChanged += OnCoreSelectionChanged;
                        if (core.TextView != this) core.TextView = this;
                    }
                }
            }
        }
        public TextLineSelectArea OldArea { get { return oldarea; } }
        public TextLineSelectArea NewArea { get { return newarea; } }
        /// <summary>
        /// Moves the last snapshot to OldArea before taking a new one, so the parent sees the area
        /// before and after the change; OldArea is still null after the first change.
        /// </summary>
        private void OnCoreSelectionChanged(object sender, RoutedEventArgs e)
        {
            oldarea = newarea;
            newarea = new TextLineSelectArea(core.State, core.NetStart, core.NetEnd, core.XStart, core.XEnd, core.YStart, core.YEnd);
            parent?.Update(this);
        }
    }

    public class TextLineSelectArea
    {
        private SelectAreaCore.Status state;
        private int netstart;
        private int netend;
        private int xstart, xend;
        private int ystart, yend;

        public TextLineSelectArea(SelectAreaCore.Status _state, int _netstart, int _netend, int _xstart, int _xend, int _ystart, int _yend)
        {
            state = _state;
            netstart = _netstart;
            netend = _netend;
            xstart = _xstart;
            xend = _xend;
            ystart = _ystart;
            yend = _yend;
        }
        public SelectAreaCore.Status State { get { return state; } }
        public int NetStart { get { return netstart; } }
        public int NetEnd { get { return netend; } }
        public int XStart { get { return xstart; } }
        public int XEnd { get { return xend; } }
        public int YStart { get { return ystart; } }
        public int YEnd { get { return yend; } }

        /// <summary>
        /// The line's columns are mapped onto a single x axis: with LadderXCapacity 10 and RowEx 0,
        /// the line spans l1 = 10 to r1 = 19.
        /// </summary>
        public bool Contain(TextLineBaseInfo info)
        {
            int l1 = Global.GlobalSetting.LadderXCapacity * (info.RowEx + 1);
            int r1 = Global.GlobalSetting.LadderXCapacity * (info.RowEx + 2) - 1;
            switch (state)
            {
                case SelectAreaCore.Status.NotSelected:
                    return false;
                // A range selection covers rows YStart to YEnd of network NetStart only. The four
                // tests together hold exactly when [l1, r1] and [XStart, XEnd] overlap; for 10..19
                // against 15..30, the second and third tests hold.
                case SelectAreaCore.Status.SelectRange:
                    if (info.Network != null && info.Network.ID == netstart && info.Row >= ystart && info.Row <= yend &&
                            (l1 >= xstart && l1 <= xend || r1 >= xstart && r1 <= xend ||
                            xstart >= l1 && xstart <= r1 || xend >= l1 && xend <= r1)) return true;
                    else return false;
                // A cross selection covers whole networks with IDs NetStart to NetEnd inclusive,
                // regardless of row and column.
                case SelectAreaCore.Status.SelectCross:
                    if (info.Network != null && info.Network.ID >= netstart && info.Network.ID <= netend) return true;
                    else return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Compares the horizontal extent of two areas. Null never matches, range areas must also
        /// have equal XStart and XEnd, and every other state matches on State alone; which branch
        /// runs depends on this area's state.
        /// </summary>
        public bool HorizontalEqual(TextLineSelectArea that)
        {
            if (that == null) return false;
            else if (state == SelectAreaCore.Status.SelectRange) return this.State == that.State && this.XStart == that.XStart && this.XEnd == that.XEnd;
            else return this.State == that.State;
        }
    }
}
