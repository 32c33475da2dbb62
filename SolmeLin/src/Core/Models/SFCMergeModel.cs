/*
 * Models the point where several SFC routes come together. An SFCMergeModel holds Or branches
 * (SFCOrMergeModel), and each branch holds an optional transition expression and a list of And
 * columns (SFCAndMergeModel), each with an X position. The horizontal span is cached lazily:
 * setting an And column's X notifies its Or branch, which marks itself and the merge as modified,
 * and XStart, XEnd and Width recompute on the next read. Each of the three levels saves and loads
 * in three forms (XML, binary stream and file headers), walking its children in list order. Column
 * insertion and deletion cascade from the merge down to the And columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using SolmeLin.Core.Files;
using SolmeLin.Shell.Properties;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Merge unit whose X is the left edge and whose right edge is the widest X among all And
    /// columns of all Or branches.
    /// </summary>
    public class SFCMergeModel : SFCRouteModel
    {
        #region fields

        /// <summary>
        /// Owned Or branches; Dispose disposes them and sets the list to null, so Children returns
        /// null afterwards.
        /// </summary>
        private List<SFCOrMergeModel> children;
        private int xstart;
        private int xend;
        /// <summary>
        /// Set by any change below; XStart, XEnd and Width call UpdateRange when it is true instead
        /// of recomputing on every read.
        /// </summary>
        private bool ismodified;
        private SFCUnitModel down;

        #endregion

        #region ctor

        public SFCMergeModel(SFCLadderModel _parent)
            : base(_parent)
        {
            children = new List<SFCOrMergeModel>();
        }

        public override void Dispose()
        {
            base.Dispose();
            down = null;
            foreach (SFCOrMergeModel child in children)
            {
                child.Dispose();
            }
            children = null;
        }

        #endregion

        #region properties

        public override Types Type
        {
            get { return Types.Merge; }
        }

        public IList<SFCOrMergeModel> Children
        {
            get
            {
                return children;
            }
        }

        #endregion

        #region methods

        public void Add(SFCOrMergeModel child)
        {
            children.Add(child);
            ismodified = true;
        }

        public void Remove(SFCOrMergeModel child)
        {
            children.Remove(child);
            ismodified = true;
        }

        /// <summary>
        /// The child argument is ignored; any change in any branch invalidates the whole cached
        /// span.
        /// </summary>
        public void InvokeRangeChangedByChild(SFCOrMergeModel child)
        {
            ismodified = true;
        }

        public int XStart
        {
            get
            {
                if (ismodified)
                    UpdateRange();
                return xstart;
            }
        }

        public int XEnd
        {
            get
            {
                if (ismodified)
                    UpdateRange();
                return xend;
            }
        }

        /// <summary>
        /// Moving the merge moves its And columns with it, so their positions relative to X stay
        /// the same.
        /// </summary>
        public override int X
        {
            get
            {
                return base.X;
            }
            set
            {
                int oldx = base.X;
                base.X = value;
                // The difference is taken after the base setter runs, so And columns follow
                // whatever X the base actually kept. For example, moving from 3 to 7 adds 4 to
                // every And column.
                int xdiff = base.X - oldx;
                foreach (SFCOrMergeModel orchild in children)
                {
                    foreach (SFCAndMergeModel andchild in orchild.Children)
                    {
                        andchild.X += xdiff;
                    }
                }
            }
        }

        /// <summary>
        /// Width is derived from the children and cannot be set. For example, X=2 and XEnd=5 give a
        /// width of 4. A merge with no branches has XEnd=-1, so the width becomes -X.
        /// </summary>
        public override int Width
        {
            get
            {
                if (ismodified)
                    UpdateRange();
                return XEnd - X + 1;
            }
            set
            {
                // do nothing
            }
        }

        private void UpdateRange()
        {
            // The flag is cleared first. Reading XStart and XEnd of the branches may call back
            // into InvokeRangeChangedByChild and set it again, so that one extra recompute can
            // follow.
            ismodified = false;
            if (children.Count() > 0)
            {
                xstart = children.Select(c => c.XStart).Min();
                xend = children.Select(c => c.XEnd).Max();
            }
            else
            {
                // An empty span is start 0 and end -1, so XEnd - XStart + 1 gives 0 columns.
                xstart = 0;
                xend = -1;
            }
            // Raised on every recompute, even when the values are unchanged.
            InvokePropertyChanged("Width");
        }

        public SFCUnitModel Down
        {
            get
            {
                return down;
            }
            set
            {
                down = value;
            }
        }

        /// <summary>
        /// The stores behind the branch expressions count attached views. Only a change from no
        /// view to a view (+1) or back (-1) touches VisualRefNum, so swapping one view for another
        /// leaves the counts as they are.
        /// </summary>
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
                var view = View;
                int viewdiff = 0;
                if (oldview == null && view != null)
                    viewdiff = 1;
                if (oldview != null && view == null)
                    viewdiff = -1;
                if(viewdiff != 0)
                {
                    foreach(var child in children)
                    {
                        if(child.Expr != null)
                        {
                            foreach(var atomic in child.Expr.Atomics)
                            {
                                // Atomics, their values or their stores may be null, and those are
                                // skipped.
                                if(atomic?.Value?.Store != null)
                                    atomic.Value.Store.VisualRefNum += viewdiff;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region save / load

        /// <summary>
        /// Writes each Or branch as a child element named "Or", in list order; Load(XElement) reads
        /// those elements back in the same order.
        /// </summary>
        public override void Save(XElement xele)
        {
            base.Save(xele);
            foreach (SFCOrMergeModel child in children)
            {
                XElement xchild = new XElement("Or");
                child.Save(xchild);
                xele.Add(xchild);
            }
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            // The binary form is the base data, then the branch count as an int, then each branch.
            bw.Write(children.Count());
            foreach (SFCOrMergeModel child in children)
            {
                child.Save(bw);
            }
        }

        /// <summary>
        /// The unit's own header points to a separate SFCMerge header through dwReserved, and that
        /// header points to the first of the Or headers.
        /// </summary>
        public override void Save(SFCUnitHeader header)
        {
            base.Save(header);
            LocatedFileHeader locatedheader = FileFormat.AllocHeader(FileHeaderTypes.SFCMerge);
            SFCMergeHeader sfcmergeheader = (SFCMergeHeader)locatedheader.Header;

            // All Or headers are allocated before any child saves, which allocates its own And
            // headers. Load(SFCUnitHeader) finds each Or header by stepping from lpItem by
            // HeaderSize.
            LocatedFileHeader[] sfcorheaders = children.Select(c => FileFormat.AllocHeader(FileHeaderTypes.SFCOrMerge)).ToArray();
            // store the subheader of this at the next 4-bytes
            header.dwReserved = locatedheader.LPHeader;
            sfcmergeheader.dwItemCount = children.Count();
            // -1 marks an empty list, and dwItemCount is then 0.
            sfcmergeheader.lpItem = children.Count() > 0 ? sfcorheaders.First().LPHeader : -1;
            for (int i = 0; i < children.Count(); i++)
            {
                SFCOrMergeHeader sfcorheader = (SFCOrMergeHeader)sfcorheaders[i].Header;
                children[i].Save(sfcorheader);
            }
        }

        public override void Load(XElement xele)
        {
            base.Load(xele);
            // Loading replaces the branches instead of appending to them. The span is marked
            // modified afterwards, because And X values loaded into fields raise no notification.
            children.Clear();
            foreach (XElement xchild in xele.Elements("Or"))
            {
                var orchild = new SFCOrMergeModel(this);
                orchild.Load(xchild);
                children.Add(orchild);
            }
            ismodified = true;
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);
            children.Clear();
            int count = br.ReadInt32();
            while (count-- > 0)
            {
                var orchild = new SFCOrMergeModel(this);
                orchild.Load(br);
                children.Add(orchild);
            }
            ismodified = true;
        }

        public override void Load(SFCUnitHeader header)
        {
            base.Load(header);
            SFCMergeHeader sfcmergeHeader = (SFCMergeHeader)FileFormat.GetHeader(header.dwReserved, FileHeaderTypes.SFCMerge);
            int lpsfcor = sfcmergeHeader.lpItem;
            children.Clear();
            for (int i = 0; i < sfcmergeHeader.dwItemCount; i++)
            {
                SFCOrMergeHeader sfcorHeader = (SFCOrMergeHeader)FileFormat.GetHeader(lpsfcor, FileHeaderTypes.SFCOrMerge);
                var orchild = new SFCOrMergeModel(this);
                orchild.Load(sfcorHeader);
                children.Add(orchild);
                // The next Or header is taken to start right after this one.
                lpsfcor += sfcorHeader.HeaderSize;
            }
            ismodified = true;
        }

        #endregion

        #region others

        public override int Sizeof
        {
            get
            {
                // The extra 4 bytes are the branch count that Save(BinaryWriter) writes after the
                // base data.
                return base.Sizeof + 4 + children.Select(c => c.Sizeof).Sum();
            }
        }

        public override SFCUnitModel Clone()
        {
            // Each branch is cloned against the new merge, so its expression and And columns
            // belong to the copy and not to this merge.
            var baseClone = (SFCMergeModel)base.Clone();
            foreach (var child in children)
            {
                var childClone = child.Clone(baseClone);
                baseClone.Add(childClone);
            }
            return baseClone;
        }

        /// <summary>
        /// A column inserted at or left of X shifts the whole merge, as it does a branch; one
        /// further right shifts only the And columns at or past x1.
        /// </summary>
        public void InsertColumn(int x1, int x2)
        {
            if (x1 <= X)
            {
                // The X setter also shifts every And column by the same amount. For example,
                // inserting columns 2..3 when X=4 moves X to 6.
                X = X + x2 - x1 + 1;
                return;
            }
            foreach (var child in children)
                child.InsertColumn(x1, x2);
        }

        /// <summary>
        /// Removes columns x1..x2 inclusive. A merge lying wholly left of x1 is untouched. One
        /// wholly right of x2 shifts left by the count through the X setter, taking its And columns
        /// along. Otherwise each branch deletes its own columns, branches left with no And columns
        /// are dropped, and X is clamped to x1.
        /// </summary>
        public void DeleteColumn(int x1, int x2)
        {
            if (XEnd < x1)
                return;
            if(x2 < XStart)
            {
                X -= x2 - x1 + 1;
                return;
            }
            // The loop runs over a copy because emptied branches are removed from children during
            // it.
            foreach (var child in children.ToArray())
            {
                child.DeleteColumn(x1, x2);
                if (child.Children.Count == 0)
                    children.Remove(child);
            }
            // Branches shift their columns while X still has its old value, since their
            // DeleteColumn reads Parent.X. X is changed only afterwards.
            X = Math.Min(X, x1);
        }

        #endregion
    }

    /// <summary>
    /// One incoming branch of a merge: an optional expression plus the And columns where its routes
    /// enter, with its own cached X span.
    /// </summary>
    public class SFCOrMergeModel : IDisposable
    {
        #region fields
        private SFCMergeModel parent;
        private SFCExpression expr;
        private List<SFCAndMergeModel> children;
        private int xstart;
        private int xend;
        private bool ismodified;
        #endregion

        public SFCOrMergeModel(SFCMergeModel _parent)
        {
            parent = _parent;
            children = new List<SFCAndMergeModel>();
        }

        public void Dispose()
        {
            parent = null;
            foreach (var child in children)
                child.Dispose();
            children = null;
        }

        #region properties
        public SFCMergeModel Parent
        {
            get { return parent; }
        }

        public SFCExpression Expr
        {
            get
            {
                return expr;
            }
            // The old expression is unsubscribed before the swap, so it no longer triggers view
            // updates. Assigning the same instance again still leaves exactly one handler.
            set
            {
                if (expr != null)
                    expr.ValueChanged -= OnValueChanged;
                expr = value;
                if (expr != null)
                    expr.ValueChanged += OnValueChanged;
            }
        }

        public IList<SFCAndMergeModel> Children
        {
            get
            {
                return children;
            }
        }
        #endregion
        #region methods
        public void Add(SFCAndMergeModel child)
        {
            children.Add(child);
            ismodified = true;
        }

        public void Remove(SFCAndMergeModel child)
        {
            children.Remove(child);
            ismodified = true;
        }

        /// <summary>
        /// Marks this branch and then the owning merge as modified, so that both spans recompute on
        /// their next read.
        /// </summary>
        public void InvokeXChangedByChild(SFCAndMergeModel child)
        {
            ismodified = true;
            parent?.InvokeRangeChangedByChild(this);
        }

        public int XStart
        {
            get
            {
                if (ismodified)
                    UpdateRange();
                return xstart;
            }
        }

        public int XEnd
        {
            get
            {
                if (ismodified)
                    UpdateRange();
                return xend;
            }
        }

        /// <summary>
        /// The span is the smallest and largest And X. For example, columns at 5, 2 and 8 give
        /// 2..8. With no columns it is 0..-1. The parent merge is then marked modified as well.
        /// </summary>
        private void UpdateRange()
        {
            ismodified = false;
            if (children.Count() > 0)
            {
                xstart = children.Select(c => c.X).Min();
                xend = children.Select(c => c.X).Max();
            }
            else
            {
                xstart = 0;
                xend = -1;
            }
            parent?.InvokeRangeChangedByChild(this);
        }
        #endregion
        #region save / load

        public void Save(XElement xele)
        {
            // A null expression passes null to SetAttributeValue, which writes no Expr attribute.
            // Load(XElement) then treats the missing attribute as an empty string.
            xele.SetAttributeValue("Expr", expr?.Text);
            foreach(SFCAndMergeModel andchild in children)
            {
                XElement xchild = new XElement("And");
                andchild.Save(xchild);
                xele.Add(xchild);
            }
        }

        public void Save(BinaryWriter bw)
        {
            // The expression is written as a length-prefixed byte block; Load(BinaryReader) reads
            // the length first and then exactly that many bytes.
            byte[] expr = ValueConverter.GetBytes(this.expr?.Text ?? string.Empty, false);
            bw.Write(expr.Length);
            bw.Write(expr);
            bw.Write(children.Count());
            foreach (SFCAndMergeModel child in children)
            {
                child.Save(bw);
            }
        }

        public void Save(SFCOrMergeHeader header)
        {
            LocatedFileHeader[] sfcandchildheaders = children.Select(child => FileFormat.AllocHeader(FileHeaderTypes.SFCAndMerge)).ToArray();

            header.dwItemCount = children.Count();
            header.lpItem = children.Count() > 0 ? sfcandchildheaders.First().LPHeader : -1;

            for (int i = 0; i < children.Count(); i++)
            {
                SFCAndMergeHeader sfcandheader = (SFCAndMergeHeader)sfcandchildheaders[i].Header;
                children[i].Save(sfcandheader);
            }

            // Only version 2.3.2 headers have room for the expression text. Other header types
            // keep only the And columns.
            if (header is SFCOrMergeHeader_Version_2_3_2)
            {
                var sfcormergeheader_2_3_2 = header as SFCOrMergeHeader_Version_2_3_2;
                FileFormat.AllocHeaderString(sfcormergeheader_2_3_2, 0, expr?.Text ?? string.Empty);
            }
        }

        public void Load(XElement xele)
        {
            // The expression is built with the merge as its owner, not with this branch.
            this.Expr = new SFCExpression(parent, (string)xele.Attribute("Expr") ?? string.Empty);
            foreach (XElement xchild in xele.Elements("And"))
            {
                var child = new SFCAndMergeModel(this);
                child.Load(xchild);
                children.Add(child);
            }
            ismodified = true;
        }

        public void Load(BinaryReader br)
        {
            int count = br.ReadInt32();
            byte[] expr = br.ReadBytes(count);
            this.Expr = new SFCExpression(parent, ValueConverter.ParseToString(expr, false));
            int child_count = br.ReadInt32();
            while (child_count-- > 0)
            {
                var child = new SFCAndMergeModel(this);
                child.Load(br);
                children.Add(child);
            }
            ismodified = true;
        }

        public void Load(SFCOrMergeHeader header)
        {
            int lpsfcand = header.lpItem;
            for (int i = 0; i < header.dwItemCount; i++)
            {
                SFCAndMergeHeader sfcandHeader = (SFCAndMergeHeader)FileFormat.GetHeader(lpsfcand, FileHeaderTypes.SFCAndMerge);
                var child = new SFCAndMergeModel(this);
                child.Load(sfcandHeader);
                children.Add(child);
                lpsfcand += sfcandHeader.HeaderSize;
            }

            if(header is SFCOrMergeHeader_Version_2_3_2)
            {
                SFCOrMergeHeader_Version_2_3_2 sfcormergeheader_2_3_2 = header as SFCOrMergeHeader_Version_2_3_2;
                // A negative spExpr means no string was stored, and Expr is then left as it was.
                if (sfcormergeheader_2_3_2.spExpr >= 0)
                    this.Expr = new SFCExpression(parent, FileFormat.GetString(sfcormergeheader_2_3_2.spExpr));
            }

            ismodified = true;
        }

        public SFCOrMergeModel Clone(SFCMergeModel newparent)
        {
            // Only the expression text and the X of each And column are copied. Up links of the
            // And columns are not carried over.
            var clone = new SFCOrMergeModel(newparent);
            if (Expr != null)
                clone.Expr = new SFCExpression(newparent, Expr.Text);
            foreach(var child in children)
            {
                var childClone = new SFCAndMergeModel(clone);
                // X is set before Add; the X setter already notifies the new branch and through it
                // the new merge.
                childClone.X = child.X;
                clone.Add(childClone);
            }
            return clone;
        }
        #endregion
        #region others
        public int Sizeof
        {
            get
            {
                // The 8 bytes are the two ints the binary form writes, the text length and the
                // column count.
                return 8 + ValueConverter.GetLength(expr?.Text ?? string.Empty) + children.Select(c => c.Sizeof).Sum();
            }
        }
        /// <summary>
        /// Columns at or past x1 move right by x2 - x1 + 1. For example, inserting 5..6 moves a
        /// column at 7 to 9, and one at 4 stays put.
        /// </summary>
        public void InsertColumn(int x1, int x2)
        {
            foreach (var child in children)
            {
                if (child.X >= x1)
                    child.X += x2 - x1 + 1;
            }
        }
        
        /// <summary>
        /// Columns inside x1..x2 are removed, and those right of x2 move left. The shift counts
        /// only the deleted columns at or right of the merge's X. For example, x1=3, x2=4 and
        /// Parent.X=2 shift by 2, but with Parent.X=4 they shift by 1.
        /// </summary>
        public void DeleteColumn(int x1, int x2)
        {
            foreach (var child in children.ToArray())
            {
                if(child.X >= x1 && child.X <= x2)
                    Remove(child);
                else if(child.X > x2)
                    child.X -= x2 - Math.Max(x1, Parent.X) + 1;
            }
        }
        #endregion
        #region events
        /// <summary>
        /// The refresh is queued on the view's dispatcher at Background priority and re-checks the
        /// view when it runs, since it may be gone by then.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            parent?.View?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(()=>{
                parent?.View?.Update();
            }));
        }
        #endregion
    }

    /// <summary>
    /// One column of an Or branch where a route enters the merge, identified only by its X.
    /// </summary>
    public class SFCAndMergeModel : IDisposable
    {
        #region fields
        private SFCOrMergeModel parent;
        private int x;
        private SFCStateModel up;
        #endregion
        #region ctor

        public SFCAndMergeModel(SFCOrMergeModel _parent)
        {
            parent = _parent;
        }
        public void Dispose()
        {
            up = null;
            parent = null;
        }

        #endregion
        #region properties
        public SFCOrMergeModel Parent
        {
            get { return parent; }
        }

        public int X
        {
            get
            {
                return x;
            }
            // Every set reports to the parent branch, so its span and the merge's span are
            // recomputed. The Load methods write the field directly and rely on the parent setting
            // its own flag.
            set
            {
                x = value;
                parent?.InvokeXChangedByChild(this);
            }
        }

        public SFCStateModel Up
        {
            get
            {
                return up;
            }
            set
            {
                up = value;
            }
        }
        #endregion
        #region save / load

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("X", x);
        }

        public void Save(BinaryWriter bw)
        {
            bw.Write(x);
        }

        public void Save(SFCAndMergeHeader header)
        {
            // The header keeps X as a 16-bit value.
            header.wX = (short)x;
        }

        public void Load(XElement xele)
        {
            x = int.Parse(xele.Attribute("X").Value);
        }

        public void Load(BinaryReader br)
        {
            x = br.ReadInt32();
        }

        public void Load(SFCAndMergeHeader header)
        {
            x = header.wX;
        }

        #endregion
        #region others

        public int Sizeof
        {
            get
            {
                // The single int X written by Save(BinaryWriter).
                return 4;
            }
        }

        #endregion
    }
}
