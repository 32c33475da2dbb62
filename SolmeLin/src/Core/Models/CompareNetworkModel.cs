/*
 * Builds a detached, read-only copy of a ladder network for side-by-side comparison. The
 * constructor snapshots the prototype's header values and wraps every unit and vertical line in a
 * CompareUnitModel at the same grid cell. It also wraps each compiled instruction in a
 * CompareInstruction, linked to the unit at its prototype's cell. The copy binds no view, reports
 * the COMPARE mode, ignores mask changes and has empty load and save methods. Dispose clears the
 * parent, texts and collections.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel;

using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class CompareNetworkModel : ILadderNetworkModel
    {
        /// <summary>
        /// Order matters: units are placed into the grid before the instruction loop, since that
        /// loop looks units up by coordinate in this.children.
        /// </summary>
        public CompareNetworkModel(CompareDiagramModel _parent, LadderNetworkModel _prototype)
        {
            this.parent = _parent;
            this.id = _prototype.ID;
            this.brief = _prototype.Brief;
            this.description = _prototype.Description;
            this.rowcount = _prototype.RowCount;
            this.ismasked = _prototype.IsMasked;
            // Compare networks start expanded with the brief collapsed, whatever the prototype's
            // state.
            this.isexpand = true;
            this.isbriefexpand = false;
            // Both grids take the prototype's width so cell keys line up with the original
            // network.
            this.children = new GridDictionary<CompareUnitModel>(_prototype.Width, 8);
            this.vlines = new GridDictionary<CompareUnitModel>(_prototype.Width, 8);
            this.insts = new List<CompareInstruction>();

            foreach (LadderUnitModel lModel in _prototype.Children)
            {
                CompareUnitModel cuModel = new CompareUnitModel(this, lModel);
                // Keyed by the unit's own X and Y; two units on one cell would leave only the
                // later one.
                this.children[cuModel.X, cuModel.Y] = cuModel;
            }

            foreach (LadderUnitModel lModel in _prototype.VLines)
            {
                CompareUnitModel cuModel = new CompareUnitModel(this, lModel);
                this.vlines[cuModel.X, cuModel.Y] = cuModel;
            }
            foreach (Generate.PLCOriginInst oInst in _prototype.Inst.Insts)
            {
                CompareInstruction cInst = new CompareInstruction(this, oInst);
                this.insts.Add(cInst);
                // Instructions without a prototype unit stay in the list but are not linked to any
                // unit.
                if (oInst.Inst?.ProtoType != null)
                {
                    LadderUnitModel lModel = oInst.Inst.ProtoType;
                    CompareUnitModel cuModel = this.children[lModel.X, lModel.Y];
                    // Links the wrapper to the copied unit, not the original, so navigation stays
                    // inside the compare copy.
                    cInst.Unit = cuModel;
                }
            }
        }

        #region IDisposable
        private bool isdisposed;
        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;

            this.parent = null;
            this.brief = null;
            this.description = null;
            this.children = null;
            this.vlines = null;
            this.insts = null;
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion

        #region IModel Members
        private CompareDiagramModel parent;
        public CompareDiagramModel Parent
        {
            get { return this.parent; }
        }

        IModel IModel.Parent
        {
            get { return this.parent; }
        }

        IViewModel IModel.View
        {
            // 比较梯形图不绑定视图
            get { return null; }
            // Setting a view is silently ignored.
            set { return; }
        }
        #endregion

        #region ILadderNetworkModel Members
        private int id;
        public int ID
        {
            get { return this.id; }
            set { this.id = value; this.InvokePropertyChanged("ID"); }
        }

        private string brief;
        public string Brief
        {
            get { return this.brief; }
            set { this.brief = value; this.InvokePropertyChanged("Brief"); }
        }

        private string description;
        public string Description
        {
            get { return this.description; }
            set { this.description = value; this.InvokePropertyChanged("Description"); }
        }

        private int rowcount;
        public int RowCount
        {
            get { return this.rowcount; }
        }

        private bool isexpand;
        public bool IsExpand
        {
            get { return this.isexpand; }
            set { this.isexpand = value; this.InvokePropertyChanged("IsExpand"); }
        }

        private bool isbriefexpand;
        public bool IsBriefExpand
        {
            get { return this.isbriefexpand; }
            set { this.isbriefexpand = value; this.InvokePropertyChanged("IsBriefExpand"); }
        }

        private bool ismasked;
        public bool IsMasked
        {
            get { return this.ismasked; }
            // Ignored: the mask state stays as copied from the prototype.
            set { return; }
        }

        public LadderModes LadderMode
        {
            get { return LadderModes.COMPARE; }
        }

        public bool IsCommentMode
        {
            get { return false; }
        }

        private GridDictionary<CompareUnitModel> children;
        public GridDictionary<CompareUnitModel> Children
        {
            get { return this.children; }
        }

        /// <summary>
        /// Gives the ladder interface the copied unit at that cell.
        /// </summary>
        ILadderUnitModel ILadderNetworkModel.GetChild(int x, int y)
        {
            return this.children[x, y];
        }

        private GridDictionary<CompareUnitModel> vlines;
        public GridDictionary<CompareUnitModel> VLines
        {
            get { return this.vlines; }
        }

        ILadderUnitModel ILadderNetworkModel.GetVLine(int x, int y)
        {
            return this.vlines[x, y];
        }

        private List<CompareInstruction> insts;
        public IList<CompareInstruction> Insts
        {
            get { return this.insts; }
        }

        private ITextLineNetworkInfo textinfo;
        public ITextLineNetworkInfo TextInfo
        {
            get { return this.textinfo; }
            set { this.textinfo = value; }
        }

        ILadderRowModel ILadderNetworkModel.GetRow(int y)
        {
            // 比较梯形图不判断列指令
            return null;
        }

        /// <summary>
        /// Loading and saving do nothing; a compare network is filled from a prototype in the
        /// constructor instead.
        /// </summary>
        public void Load(XElement xele)
        {
        }

        public void Load(BinaryReader reader)
        {
        }

        public void Save(XElement xele)
        {
        }

        public void Save(BinaryWriter writer)
        {
        }
        #endregion
    }
}
