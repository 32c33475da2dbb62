/*
 * Models an SFC branch unit: a list of Or paths, each holding And columns placed on a ladder grid.
 * Its column span is the union of its Or paths' spans. The span is cached in xstart and xend and
 * recomputed lazily whenever ismodified has been set by Add, Remove, Load or a child's
 * notification. Moving the branch's X shifts every And column by the same amount, and column
 * inserts and deletes are forwarded to the Or paths. Save and Load come in three matched forms:
 * XML Or elements, a counted binary list, and file-format headers linked from the unit header's
 * dwReserved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using System.Windows.Threading;
namespace SolmeLin.Core.Models
{
    public class SFCBranchModel : SFCRouteModel
    {
        private List<SFCOrBranchModel> children;

        /// <summary>
        /// Cached span of all Or paths, valid only while ismodified is false.
        /// </summary>
        private int xstart, xend;
        private bool ismodified;
        private SFCStateModel up;

        public SFCBranchModel(SFCLadderModel _parent)
            : base(_parent)
        {
            // constructor
            this.children = new List<SFCOrBranchModel>();
        }
        public override void Dispose()
        {
            base.Dispose();
            this.up = null;
            foreach (var b in this.children)
            {
                b.Dispose();
            }
            this.children = null;
        }

        public override Types Type
        {
            get { return Types.Branch; }
        }
        public IList<SFCOrBranchModel> Children
        {
            get { return this.children; }
        }
        public void Add(SFCOrBranchModel child)
        {
            children.Add(child);
            ismodified = true;
        }
        public void Remove(SFCOrBranchModel child)
        {
            children.Remove(child);
            ismodified = true;
        }
        /// <summary>
        /// Only marks the cache stale; the recompute waits for the next XStart, XEnd or Width read.
        /// </summary>
        public void InvokeRangeChangedByChild(SFCOrBranchModel child)
        {
            ismodified = true;
        }
        public int XStart
        {
            get
            {
                if (ismodified)
                {
                    this.UpdateRange();
                }
                return this.xstart;
            }
        }
        public int XEnd
        {
            get
            {
                if (ismodified)
                {
                    this.UpdateRange();
                }
                return this.xend;
            }
        }
        public override int X
        {
            get
            {
                return base.X;
            }
            set
            {
                // The old value and the value read back after assigning give the shift. For
                // example, X moving from 3 to 5 moves every And column right by 2.
                int d = base.X;
                base.X = value;
                int dd = base.X;

                // We need to move all stuff in this branch
                foreach (var or in children)
                {
                    foreach (var and in or.Children)
                    {
                        // Each And setter also notifies its Or path, which in turn marks this
                        // branch stale.
                        and.X += dd - d;
                    }
                }
            }
        }
        public override int Width
        {
            get
            {
                if (this.ismodified)
                {
                    this.UpdateRange();
                }
                // Width counts from the branch's own X, not from XStart, up to XEnd inclusive, so
                // X 2 and XEnd 6 give 5. With no Or paths XEnd is -1, so Width is -X.
                return this.XEnd - this.X + 1;
            }
            set
            {
                //do nothing;
            }
        }
        private void UpdateRange()
        {
            // The flag is cleared before the children are read. A stale Or path recomputes inside
            // c.XStart and calls back InvokeRangeChangedByChild, which sets the flag again, so the
            // next read recomputes once more.
            ismodified = false;
            if (children.Count() > 0)
            {
                this.xstart = children.Select(c => c.XStart).Min();
                this.xend = children.Select(c => c.XEnd).Max();
            }
            else
            {
                // An empty span is marked by XEnd = XStart - 1.
                this.xstart = 0;
                this.xend = -1;
            }
            // Raised after every recompute so that bound views read Width again.
            this.InvokePropertyChanged("Width");
        }
        public SFCStateModel Up
        {
            get { return up; }
            set { up = value; }
        }
        public override ISFCUnitViewModel View
        {
            get
            {
                return base.View;
            }
            set
            {
                var oldview = View;
                base.View = value;
                var newview = View;
                // delta is +1 when a view is attached where there was none and -1 when it is
                // removed. Replacing one view with another leaves it 0, and no counts change.
                int delta = 0;
                if (oldview == null && newview != null)
                    delta = +1;
                if (oldview != null && newview == null)
                    delta = -1;
                if (delta != 0)
                {
                    foreach (var or in children)
                    {
                        if (or.Expr != null)
                        {
                            // We need to update ref count
                            foreach (var expr in or.Expr.Atomics)
                            {
                                // Each atomic of each Or condition that has a store adjusts that
                                // store's VisualRefNum by one per attach or detach of this
                                // branch's view.
                                if (expr?.Value?.Store != null)
                                    expr.Value.Store.VisualRefNum += delta;
                            }
                        }
                    }
                }
            }
        }
        public override void Save(XElement xele)
        {
            base.Save(xele);
            foreach (var or in children)
            {
                XElement ore = new XElement("Or");
                or.Save(ore);
                xele.Add(ore);
            }
        }
        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            // The count is written before the Or records so that Load(BinaryReader) knows how many
            // to read back.
            bw.Write(children.Count());
            foreach (var or in children)
            {
                or.Save(bw);
            }
        }
        public override void Save(SFCUnitHeader header)
        {
            base.Save(header);
            // One branch header plus one Or header per path are allocated. dwReserved links the
            // unit header to the branch header, and lpItem points at the first Or header, or is -1
            // when there are none.
            var h = FileFormat.AllocHeader(FileHeaderTypes.SFCBranch);
            var bh = (SFCBranchHeader)h.Header;
            var hs = children.Select(c => FileFormat.AllocHeader(FileHeaderTypes.SFCOrBranch)).ToArray();
            header.dwReserved = h.LPHeader;
            bh.dwItemCount = children.Count();
            bh.lpItem = children.Count() > 0 ? hs.First().LPHeader : -1;
            for (int i = 0; i < children.Count(); ++i)
            {
                var hor = (SFCOrBranchHeader)hs[i].Header;
                children[i].Save(hor);
            }
        }
        public override void Load(XElement xele)
        {
            base.Load(xele);
            // Existing Or paths are replaced rather than merged.
            this.children.Clear();
            foreach (var ore in xele.Elements("Or"))
            {
                SFCOrBranchModel or = new SFCOrBranchModel(this);
                or.Load(ore);
                this.children.Add(or);
            }
            ismodified = true;
        }
        public override void Load(BinaryReader br)
        {
            base.Load(br);
            this.children.Clear();
            int r = br.ReadInt32();
            while (r-- > 0)
            {
                SFCOrBranchModel or = new SFCOrBranchModel(this);
                or.Load(br);
                this.children.Add(or);
            }
            ismodified = true;
        }
        public override void Load(SFCUnitHeader header)
        {
            base.Load(header);
            var h = (SFCBranchHeader)FileFormat.GetHeader(header.dwReserved, FileHeaderTypes.SFCBranch);
            int pnext = h.lpItem;
            this.children.Clear();
            for (int i = 0; i < h.dwItemCount; ++i)
            {
                var hor = (SFCOrBranchHeader)FileFormat.GetHeader(pnext, FileHeaderTypes.SFCOrBranch);
                SFCOrBranchModel or = new SFCOrBranchModel(this);
                or.Load(hor);
                this.children.Add(or);
                // Load expects the Or headers to lie back to back, each one HeaderSize past the
                // previous one.
                pnext += hor.HeaderSize;
            }
            ismodified = true;
        }
        public override int Sizeof
        {
            // The 4 bytes are the Or count written by Save(BinaryWriter), followed by the size of
            // each Or path.
            get { return base.Sizeof + 4 + children.Select(c => c.Sizeof).Sum(); }
        }

        public override SFCUnitModel Clone()
        {
            var that = (SFCBranchModel)base.Clone();
            foreach (var or in children)
            {
                // Each Or path is cloned against the new branch so that its expression and
                // back-reference point at the copy. Add then marks the copy's range stale.
                var or_model = or.Clone(that);
                that.Add(or_model);
            }
            return that;
        }

        /// <summary>
        /// Inserts columns x1 to x2 inclusive. When the insertion point is at or left of the
        /// branch's X, the whole branch moves right by the count: inserting 2..3 with X 5 moves X
        /// to 7 and every And column by 2. Otherwise only the And columns at or past x1 move.
        /// </summary>
        public void InsertColumn(int x1, int x2)
        {
            if (x1 <= X)
            {
                X = X + x2 - x1 + 1;
            }
            else
            {
                foreach (var or in children)
                {
                    or.InsertColumn(x1, x2);
                }
            }
        }

        public void DeleteColumn(int x1, int x2)
        {
            if (XEnd < x1)
            {
                // Left to the branch, no need to update
                return;
            }
            else if (x2 < XStart)
            {
                // Right to the branch, need to move X
                X -= x2 - x1 + 1;
            }
            else
            {
                // A copy is iterated because Or paths emptied by the delete are removed from
                // children during the loop. Removing them this way does not set ismodified, unlike
                // the Remove method.
                foreach (var or in children.ToArray())
                {
                    or.DeleteColumn(x1, x2);
                    if (or.Children.Count == 0)
                        children.Remove(or);
                }
                // X moves to x1 when the deleted range began left of it. Assigning X runs the
                // setter, which shifts all remaining And columns by the change in X.
                X = Math.Min(X, x1);
            }
        }
    }
}
