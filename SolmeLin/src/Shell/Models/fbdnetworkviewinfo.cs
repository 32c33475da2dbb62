/*
 * Holds per-network view state for a function block diagram: each FBDNetworkViewInfo pairs one
 * network model with the diagram view that shows it, and keeps its row blocks, disabled-column
 * records, table scroll position, column widths and a flag that records a comment change. The
 * constructor subscribes to the network's PropertyChanged, so an instance must be disposed to
 * detach that handler and to dispose its blocks. Setting TableLineStart reports back to the parent
 * diagram. FBDViewScrollHold is a read-only record of a node id, a position and a table flag, and
 * its alignment is fixed at Middle.
 */
using SolmeLin.Core.Models;
using System;
using System.Collections.Generic;

namespace SolmeLin.Shell.Models {
    public class FBDViewScrollHold {
        public enum Alignments {
            Up,
            Down,
            Middle
        }
        private Alignments alignment;
        private int nid;
        private int x, y;
        private bool istable;
        /// <summary>
        /// Alignment is always Middle, because no member changes it after construction.
        /// </summary>
        public FBDViewScrollHold(int _nid, int _x, int _y, bool _istable) {
            this.alignment = Alignments.Middle;
            this.nid = _nid;
            this.x = _x;
            this.y = _y;
            this.istable = _istable;
        }
        public Alignments Alignment {
            get { return this.alignment; }
        }
        public int NID {
            get { return this.nid; }
        }
        public int X {
            get { return this.x; }
        }
        public int Y {
            get { return this.y; }
        }
        public bool IsTable {
            get { return istable; }
        }
    }
    public class FBDNetworkViewInfo : IDisposable {
        private FBDDiagramViewModel parent;
        private FBDNetworkModel network;
        private FBDNetworkCommentViewText commenttext;
        private FBDViewRowBlock titleblock;
        private FBDViewRowBlock tableblock;
        private List<FBDViewRowBlock> blocks;
        private List<FBDViewColumnDisabled> cds;
        /// <summary>
        /// These are the number of table lines and the index of the first line shown; changes to
        /// the start go to the parent through the TableLineStart setter.
        /// </summary>
        private int tablelinecount;
        private int tablelinestart;
        private double[] tablewidths;
        private bool iscommentchanged;
        public FBDNetworkViewInfo(FBDDiagramViewModel _parent, FBDNetworkModel _network) {
            this.parent = _parent;
            this.network = _network;
			
            this.titleblock = null;
            this.commenttext = null;
            this.blocks = new List<FBDViewRowBlock>();
            this.cds = new List<FBDViewColumnDisabled>();
            this.tablelinecount = 0;
            this.tablelinestart = 0;
			
            // There are four column widths. The second is 100 only when the network is FBD_ONLY
            // and 0 in every other ladder mode, so that column then takes no width.
            this.tablewidths = new double[] { 100.0, _network.LadderMode == Enum_FBDLadderMode.FBD_ONLY ? 100.0 : 0.0, 100.0, 300.0 };


            this.iscommentchanged = false;

            this.network.PropertyChanged += OnNetworkPropertyChanged;
        }
        /// <summary>
        /// Detaches the handler added in the constructor and disposes every row block before
        /// dropping references. The title and table blocks are only unreferenced here, not
        /// disposed.
        /// </summary>
        public void Dispose() {
            this.network.PropertyChanged -= OnNetworkPropertyChanged;

			if(this.blocks != null) {
				foreach(FBDViewRowBlock block in this.blocks) {
					block.Dispose();
				}
				this.blocks.Clear();
			}
            this.cds?.Clear();

			this.parent = null;
			this.network = null;
			this.titleblock = null;
			this.commenttext = null;
			this.blocks = null;
            this.cds = null;
			this.iscommentchanged = false;
		}

        public FBDDiagramViewModel Parent {
            get { return this.parent; }
        }
        public FBDNetworkModel Network {
            get { return this.network; }
        }
        public FBDNetworkCommentViewText CommentText {
            get { return this.commenttext; }
            set { this.commenttext = value; }
        }
        public FBDViewRowBlock TitleBlock {
            get { return this.titleblock; }
            set { this.titleblock = value; }
        }
        public FBDViewRowBlock TableBlock {
            get { return this.tableblock; }
            set { this.tableblock = value; }
        }
        public IList<FBDViewRowBlock> Blocks {
            get { return this.blocks; }
        }
        public IList<FBDViewColumnDisabled> CDs {
            get { return this.cds; }
        }
        public int TableLineCount {
            get { return this.tablelinecount; }
            set { this.tablelinecount = value; }
        }
        public int TableLineStart {
            get { return this.tablelinestart; }
            // Every assignment calls back into the parent diagram, even when the value is
            // unchanged.
            set { this.tablelinestart = value; parent.InvokeTableLineStart(this); }
        }
        public double[] TableWidths {
            get {
                return tablewidths;
            }
        }
        /// <summary>
        /// The handler below sets this to true; only this setter and Dispose set it back to false.
        /// </summary>
        public bool IsCommentChanged {
            get { return this.iscommentchanged; }
            set { this.iscommentchanged = value; }
        }

        private void OnNetworkPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Only a change to the Comment property raises the flag; all other property changes
            // are ignored.
            if (e.PropertyName.Equals("Comment")) {
                iscommentchanged = true;
            }
        }
	}
}
