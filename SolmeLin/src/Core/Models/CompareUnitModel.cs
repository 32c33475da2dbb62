/*
 * Holds a frozen copy of one ladder unit inside a compare network: its flags, grid position, type,
 * shape, instruction name and a CompareValueModel for each argument. The argument array keeps
 * prototype order, and GetNext, GetPrev and IndexOf search that array by reference. The Inst
 * property keeps a two-way link with a CompareInstruction, and ToString renders the unit with its
 * diagram and network for range messages. Views, loading and saving are no-ops here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;
using System.ComponentModel;

using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    public class CompareUnitModel : ILadderUnitModel
    {
        public CompareUnitModel(CompareNetworkModel _parent, LadderUnitModel _prototype)
        {
            this.parent = _parent;
            this.isused = _prototype.IsUsed;
            this.isrisingedge = _prototype.IsRisingEdge;
            this.x = _prototype.X;
            this.y = _prototype.Y;
            this.type = _prototype.Type;
            this.shape = _prototype.Shape;
            // Each argument is wrapped with this unit as parent, in the prototype's order, so
            // index i here matches argument i there.
            this.children = _prototype.Children.Select(vm => new CompareValueModel(this, vm)).ToArray();
            this.instname = _prototype.InstName;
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
            this.children = null;
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region StringBuilder
        public override string ToString()
        {
            // The null-safe walk up means a detached unit prints null for a missing diagram or
            // network.
            CompareDiagramModel diagram = this.Parent?.Parent;
            CompareNetworkModel network = this.Parent;

            StringBuilder builder = new StringBuilder();
            // Label first, then value: with a diagram named Main, network ID 3, cell (2,0),
            // instruction LD, one argument X0 and label texts L1 and L2, the result is
            // (L1=Main)(L2=3)(X=2,Y=0)(LD X0).
            builder.Append(string.Format("({1:s}={0:s})", diagram?.Name ?? "null", Properties.Resources.Diagram));
            builder.Append(string.Format("({1:s}={0:s})", network?.ID.ToString() ?? "null", Properties.Resources.Network));
            builder.Append(string.Format("(X={0:d},Y={1:d})", this.X, this.Y));
            builder.Append(string.Format("({0:s}", this.InstName));
            // Arguments follow the instruction name, each after one space.
            for (int i = 0; i < this.children.Length; i++)
            {
                builder.AppendFormat(" {0:s}", this.children[i].Text);
            }
            builder.Append(")");
            return builder.ToString();
        }
        #endregion

        #region IModel Members
        private CompareNetworkModel parent;
        public CompareNetworkModel Parent
        {
            get { return this.parent; }
        }

        IModel IModel.Parent
        {
            get { return this.parent; }
        }

        public IViewModel View
        {
            // 比较梯形图不绑定视图
            get { return null; }
            set { return; }
        }
        #endregion

        #region ILadderUnitModel Members
        private bool isused;
        public bool IsUsed
        {
            get { return this.isused; }
        }

        private bool isrisingedge;
        public bool IsRisingEdge
        {
            get { return this.isrisingedge; }
        }

        private int x;
        public int X
        {
            get { return this.x; }
        }

        private int y;
        public int Y
        {
            get { return this.y; }
        }

        private CompareValueModel[] children;
        public IList<CompareValueModel> Children
        {
            get { return this.children; }
        }

        IEnumerable<IValueModel> ILadderUnitModel.Children
        {
            get { return this.children; }
        }

        IValueModel ILadderUnitModel.GetChild(int id)
        {
            return this.children[id];
        }

        IValueModel ILadderUnitModel.GetNext(IValueModel vmodel)
        {
            int index = Array.IndexOf(this.children, vmodel);
            // Not found and already last both give null; with three arguments, the one at index 2
            // has no next.
            if (index < 0 || index + 1 >= this.children.Length) return null;
            return this.children[index + 1];
        }

        IValueModel ILadderUnitModel.GetPrev(IValueModel vmodel)
        {
            int index = Array.IndexOf(this.children, vmodel);
            // An argument not in the array gives index -1, so this test returns null for it, as it
            // does for the first argument.
            if (index - 1 < 0) return null;
            return this.children[index - 1];
        }

        int ILadderUnitModel.IndexOf(IValueModel child)
        {
            // Any other IValueModel type gives -1 without searching.
            if (!(child is CompareValueModel)) return -1;
            return this.Children.IndexOf((CompareValueModel)child);
        }

        private CompareInstruction inst;
        public CompareInstruction Inst
        {
            get { return this.inst; }
            set
            {
                // Returning on the same reference stops the back-and-forth between the two sides
                // of the link.
                if (ReferenceEquals(this.inst, value)) return;
                CompareInstruction oldInst = this.inst;
                // Cleared before the old instruction is touched, so any call back into this setter
                // with null ends at the first check.
                this.inst = null;
                if (oldInst != null && oldInst.Unit != null)
                {
                    oldInst.Unit = null;
                }
                this.inst = value;
                // Skips the reverse assignment when the instruction already points here, so the
                // link is set once from either side.
                if (this.inst != null && !ReferenceEquals(this.inst.Unit, this))
                {
                    this.inst.Unit = this;
                }
            }
        }

        public LadderModes LadderMode
        {
            get { return LadderModes.COMPARE; }
        }

        public bool IsCommentMode
        {
            get { return false; }
        }

        private LadderUnitModel.Types type;
        public LadderUnitModel.Types Type
        {
            get { return this.type; }
        }

        LadderUnitTypes ILadderUnitModel.Type
        {
            // The interface type is converted from the stored type, and the interface shape from
            // type and shape together.
            get { return LadderUnitModel.ToUnitType(this.Type); }
        }

        private LadderUnitModel.Shapes shape;
        public LadderUnitModel.Shapes Shape
        {
            get { return this.shape; }
        }

        LadderUnitShapes ILadderUnitModel.Shape
        {
            get { return LadderUnitModel.ToUnitShape(this.Type, this.Shape); }
        }

        private string instname;
        public string InstName
        {
            get { return this.instname; }
        }

        private ITextLineUnitInfo textview;
        public ITextLineUnitInfo TextView
        {
            get { return this.textview; }
            set { this.textview = value; }
        }

        /// <summary>
        /// Loading and saving do nothing; all state comes from the prototype in the constructor.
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
