/*
 * Pairs a selected range in a compare diagram with a range in a ladder diagram and turns each
 * range into a readable message. Each side is a network span (start, end) plus a cell box (X1..X2,
 * Y1..Y2). The compare side is fixed at construction, while the ladder side can be moved through
 * setters. Each ladder-side setter raises a change notice for RangeMessage, so a bound view
 * re-reads the message rather than the raw number. Dispose drops both diagram references, after
 * which either message getter returns empty for a single-cell range.
 */
using System.Linq;
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    public class CompareLadderPair : ICompareLadderPair
    {
        /// <summary>
        /// Compare-side span: network indices and a cell box. These have no setters, so
        /// CmpRangeMessage never raises a change notice.
        /// </summary>
        private CompareDiagramModel cmpdiag;
        private int cmpnetstart;
        private int cmpnetend;
        private int cx1;
        private int cx2;
        private int cy1;
        private int cy2;
        /// <summary>
        /// Ladder-side span; these six int fields back the settable properties below.
        /// </summary>
        private LadderDiagramModel diagram;
        private int netstart;
        private int netend;
        private int x1;
        private int x2;
        private int y1;
        private int y2;

        /// <summary>
        /// Stores all fourteen values as given, with no ordering check, so a reversed range is only
        /// caught when a message is built.
        /// </summary>
        public CompareLadderPair(CompareDiagramModel _cmpdiag, int _cmpnetstart, int _cmpnetend, int _cx1, int _cx2, int _cy1, int _cy2, LadderDiagramModel _diagram, int _netstart, int _netend, int _x1, int _x2, int _y1, int _y2)
        {
            this.cmpdiag = _cmpdiag;
            this.cmpnetstart = _cmpnetstart;
            this.cmpnetend = _cmpnetend;
            this.cx1 = _cx1;
            this.cx2 = _cx2;
            this.cy1 = _cy1;
            this.cy2 = _cy2;
            this.diagram = _diagram;
            this.netstart = _netstart;
            this.netend = _netend;
            this.x1 = _x1;
            this.x2 = _x2;
            this.y1 = _y1;
            this.y2 = _y2;
        }

        #region IDisposable
        private bool isdisposed;
        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        /// <summary>
        /// The flag makes a second call do nothing; only the two diagram references are released,
        /// and the coordinates stay readable.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;

            this.cmpdiag = null;
            this.diagram = null;
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion

        #region ICompareLadderPair Members
        public CompareDiagramModel CompareDiagram
        {
            get { return this.cmpdiag; }
        }

        public int CmpNetStart
        {
            get { return this.cmpnetstart; }
        }

        public int CmpNetEnd
        {
            get { return this.cmpnetend; }
        }

        public int CX1
        {
            get { return this.cx1; }
        }

        public int CX2
        {
            get { return this.cx2; }
        }

        public int CY1
        {
            get { return this.cy1; }
        }

        public int CY2
        {
            get { return this.cy2; }
        }

        public LadderDiagramModel Diagram
        {
            get { return this.diagram; }
        }

        public int NetStart
        {
            get { return this.netstart; }
            // Notifies RangeMessage rather than NetStart because the message is what depends on
            // this value; the same holds for the other five setters.
            set { this.netstart = value; this.InvokePropertyChanged("RangeMessage"); }
        }

        public int NetEnd
        {
            get { return this.netend; }
            set { this.netend = value; this.InvokePropertyChanged("RangeMessage"); }
        }

        public int X1
        {
            get { return this.x1; }
            set { this.x1 = value; this.InvokePropertyChanged("RangeMessage"); }
        }

        public int X2
        {
            get { return this.x2; }
            set { this.x2 = value; this.InvokePropertyChanged("RangeMessage"); }
        }

        public int Y1
        {
            get { return this.y1; }
            set { this.y1 = value; this.InvokePropertyChanged("RangeMessage"); }
        }

        public int Y2
        {
            get { return this.y2; }
            set { this.y2 = value; this.InvokePropertyChanged("RangeMessage"); }
        }

        public string DiagramName
        {
            get { return this.diagram.Name; }
        }

        /// <summary>
        /// Picks one of three shapes. A reversed net or X range gives empty. One network and one
        /// cell gives that unit's own text: netstart=netend=2, x1=x2=3, y1=y2=1 reads unit (3,1) of
        /// the network at index 2. One network with a wider box uses the NetIn format with five
        /// values. A span over networks, such as nets 2..4 with box 0..5 by 0..3, uses NetCross
        /// with six.
        /// </summary>
        public string RangeMessage
        {
            get
            {
                if (this.netstart > this.netend || this.x1 > this.x2) return string.Empty;
                if (this.netstart == this.netend)
                {
                    if (this.x1 == this.x2 && this.y1 == this.y2)
                    {
                        // Guards against a released diagram and an index past the last network;
                        // netstart is used here as a list index into Children.
                        if (this.diagram?.Children == null || this.netstart >= this.diagram.Children.Count) return string.Empty;
                        LadderUnitModel luModel = this.diagram.Children[this.netstart].GetChild(this.x1, this.y1);
                        // An empty cell gives empty text rather than a null result.
                        if (luModel == null) return string.Empty;
                        return luModel.ToString();
                    }
                    else
                    {
                        return string.Format(Properties.Resources.StringFormat_NetIn, this.netstart, this.x1, this.x2, this.y1, this.y2);
                    }
                }
                else
                {
                    return string.Format(Properties.Resources.StringFormat_NetCross, this.netstart, this.netend, this.x1, this.x2, this.y1, this.y2);
                }
            }
        }

        public string CmpRangeMessage
        {
            get
            {
                // Same rules as RangeMessage, applied to the compare side; the unit is read
                // straight from the network's Children grid instead of through GetChild.
                if (this.cmpnetstart > this.cmpnetend || this.cx1 > this.cx2) return string.Empty;
                if (this.cmpnetstart == this.cmpnetend)
                {
                    if (this.cx1 == this.cx2 && this.cy1 == this.cy2)
                    {
                        if (this.cmpdiag?.Children == null || this.cmpnetstart >= this.cmpdiag.Children.Count) return string.Empty;
                        CompareUnitModel cuModel = this.cmpdiag.Children[this.cmpnetstart].Children[this.cx1, this.cy1];
                        if (cuModel == null) return string.Empty;
                        return cuModel.ToString();
                    }
                    else
                    {
                        return string.Format(Properties.Resources.StringFormat_NetIn, this.cmpnetstart, this.cx1, this.cx2, this.cy1, this.cy2);
                    }
                }
                else
                {
                    return string.Format(Properties.Resources.StringFormat_NetCross, this.cmpnetstart, this.cmpnetend, this.cx1, this.cx2, this.cy1, this.cy2);
                }
            }
        }
        #endregion
    }
}
