/*
 * Models one Or path of an SFC branch: a condition expression plus a list of And columns. Its span
 * runs from the smallest And X to the largest and is cached and recomputed lazily. When an And
 * column's X changes, InvokeXChangedByChild marks both this path and its owning branch stale. A
 * change in the expression's value queues a background redraw of the branch's view on that view's
 * dispatcher. Save and Load mirror SFCBranchModel in XML, binary and header forms, and store the
 * condition text alongside the And list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using System.Windows.Threading;
namespace SolmeLin.Core.Models
{
    public class SFCOrBranchModel : IDisposable
    {
        private SFCBranchModel parent;
        private SFCExpression expr;
        private List<SFCAndBranchModel> children;
        private int xstart, xend;
        private bool ismodified;

        public SFCOrBranchModel(SFCBranchModel _parent)
        {
            this.parent = _parent;
            this.children = new List<SFCAndBranchModel>();
        }
        public void Dispose()
        {
            foreach (var b in this.children)
            {
                b.Dispose();
            }
            this.parent = null;
            this.children = null;
        }

        public SFCBranchModel Parent
        {
            get { return parent; }
        }
        public SFCExpression Expr
        {
            get { return expr; }
            set
            {
                // The handler is detached from the old expression first, so a replaced expression
                // no longer triggers redraws.
                if (expr != null) expr.ValueChanged -= OnValueChanged;
                expr = value;
                if (expr != null) expr.ValueChanged += OnValueChanged;
            }
        }
        public IList<SFCAndBranchModel> Children
        {
            get { return children; }
        }
        public void Add(SFCAndBranchModel child)
        {
            children.Add(child);
            ismodified = true;
        }
        public void Remove(SFCAndBranchModel child)
        {
            // Marks only this path stale; unlike InvokeXChangedByChild, it does not notify the
            // branch.
            children.Remove(child);
            ismodified = true;
        }
        public void InvokeXChangedByChild(SFCAndBranchModel child)
        {
            ismodified = true;
            parent?.InvokeRangeChangedByChild(this);
        }
        public int XStart
        {
            get
            {
                if (this.ismodified)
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
                if (this.ismodified)
                {
                    this.UpdateRange();
                }
                return this.xend;
            }
        }
        private void UpdateRange()
        {
            ismodified = false;
            if (children.Count() > 0)
            {
                // For example, And columns at 3, 7 and 5 give xstart 3 and xend 7.
                this.xstart = children.Select(c => c.X).Min();
                this.xend = children.Select(c => c.X).Max();
            }
            else
            {
                this.xstart = 0;
                this.xend = -1;
            }
            // The branch is notified after every recompute, including one triggered by the
            // branch's own UpdateRange.
            this.parent?.InvokeRangeChangedByChild(this);
        }
        /// <summary>
        /// The condition text is written as the Expr attribute, before the And columns.
        /// </summary>
        public void Save(XElement xele)
        {
            xele.SetAttributeValue("Expr", expr?.Text);
            foreach (var and in children)
            {
                XElement ande = new XElement("And");
                and.Save(ande);
                xele.Add(ande);
            }
        }
        public void Save(BinaryWriter bw)
        {
            // Binary layout: string length, string bytes, And count, then one Int32 per And
            // column. A null expression is saved as an empty string.
            byte[] strbytes = ValueConverter.GetBytes(expr?.Text ?? string.Empty, false);
            bw.Write(strbytes.Length);
            bw.Write(strbytes);
            bw.Write(children.Count());
            foreach (var and in children)
            {
                and.Save(bw);
            }
        }
        public void Save(SFCOrBranchHeader header)
        {
            var hs = children.Select(c => FileFormat.AllocHeader(FileHeaderTypes.SFCAndBranch)).ToArray();
            header.dwItemCount = children.Count();
            header.lpItem = children.Count() > 0 ? hs.First().LPHeader : -1;
            for (int i = 0; i < children.Count(); ++i)
            {
                var hand = (SFCAndBranchHeader)hs[i].Header;
                children[i].Save(hand);
            }
            // Only the versioned header type has a slot for the condition text; other header types
            // store the columns only.
            if (header is SFCOrBranchHeader_Version_2_3_2)
            {
                FileFormat.AllocHeaderString((SFCOrBranchHeader_Version_2_3_2)header, 0, expr?.Text ?? string.Empty);
            }
        }
        public void Load(XElement xele)
        {
            // A missing Expr attribute loads as an empty expression, so Expr is never null after
            // an XML load.
            this.Expr = new SFCExpression(parent, (string)xele.Attribute("Expr") ?? string.Empty);
            foreach (var ande in xele.Elements("And"))
            {
                SFCAndBranchModel and = new SFCAndBranchModel(this);
                and.Load(ande);
                children.Add(and);
            }
            ismodified = true;
        }
        public void Load(BinaryReader br)
        {
            int len1 = br.ReadInt32();
            byte[] strbytes = br.ReadBytes(len1);
            // The length prefix tells ReadBytes how many bytes belong to the condition text.
            this.Expr = new SFCExpression(parent, ValueConverter.ParseToString(strbytes, false));
            int r = br.ReadInt32();
            while (r-- > 0)
            {
                SFCAndBranchModel and = new SFCAndBranchModel(this);
                and.Load(br);
                children.Add(and);
            }
            ismodified = true;
        }
        public void Load(SFCOrBranchHeader header)
        {
            int pnext = header.lpItem;
            for (int i = 0; i < header.dwItemCount; ++i)
            {
                var hand = (SFCAndBranchHeader)FileFormat.GetHeader(pnext, FileHeaderTypes.SFCAndBranch);
                SFCAndBranchModel and = new SFCAndBranchModel(this);
                and.Load(hand);
                children.Add(and);
                pnext += hand.HeaderSize;
            }
            // With other header types, or when spExpr is below 0, Expr keeps its previous value,
            // which is null for a freshly built path.
            if (header is SFCOrBranchHeader_Version_2_3_2)
            {
                var xh = (SFCOrBranchHeader_Version_2_3_2)header;
                if (xh.spExpr >= 0)
                {
                    this.Expr = new SFCExpression(parent, FileFormat.GetString(xh.spExpr));
                }
            }
            ismodified = true;
        }
        public int Sizeof
        {
            get
            {
                // The 8 bytes are the two Int32 fields written by Save(BinaryWriter): the string
                // length prefix and the And count.
                return 8 + ValueConverter.GetLength(expr?.Text ?? string.Empty) + children.Select(c => c.Sizeof).Sum();
            }
        }

        public SFCOrBranchModel Clone(SFCBranchModel newparent)
        {
            SFCOrBranchModel that = new SFCOrBranchModel(newparent);
            // The expression is rebuilt from its text against the new branch rather than shared.
            if (Expr != null)
                that.Expr = new SFCExpression(newparent, Expr.Text);
            foreach (var and in children)
            {
                SFCAndBranchModel and_model = new SFCAndBranchModel(that);
                // Assigning through the property notifies the new path and, through it, the new
                // branch.
                and_model.X = and.X;
                that.Add(and_model);
            }

            return that;
        }

        public void InsertColumn(int x1, int x2)
        {
            foreach (var and in children)
            {
                // Columns at or right of x1 move right by the number inserted, so inserting 4..5
                // moves an And column at 4 to 6.
                if (and.X >= x1)
                {
                    and.X += x2 - x1 + 1;
                }
            }
        }

        public void DeleteColumn(int x1, int x2)
        {
            // A copy is iterated because Remove changes children during the loop.
            foreach (var and in children.ToArray())
            {
                if (and.X >= x1 && and.X <= x2)
                {
                    Remove(and);
                }
                else if (and.X > x2)
                {
                    // Columns right of the range move left by the number of deleted columns at or
                    // past the branch's X. Deleting 2..5 with branch X 4 moves an And column at 8
                    // left by 2, to 6.
                    and.X -= x2 - Math.Max(x1, Parent.X) + 1;
                }
            }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            // The redraw is queued at Background priority. The view is looked up again when the
            // work runs, so a view detached in the meantime is skipped.
            parent?.View?.Dispatcher?.BeginInvoke(DispatcherPriority.Background, new ThreadStart(() => {
                parent?.View?.Update();
            }));
        }
    }
}
