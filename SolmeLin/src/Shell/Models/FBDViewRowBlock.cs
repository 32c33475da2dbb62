/*
 * Describes a run of consecutive row indexes, Start through End, in an FBDDiagramViewModel. It
 * creates the FBDViewRowCore objects for its range and computes its vertical offset from the first
 * visible row. CID tracks the block's critical row, a block row that has a view, or -1 when there
 * is none. Row cores set and move CID as their views come and go. RemoveViewFromIsland drops the
 * critical row's text box and table line once no other row in or next to the block is shown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class FBDViewRowBlock : IDisposable
    {
        public FBDViewRowBlock(FBDDiagramViewModel _parent, int _start, int _count)
        {
            this.parent = _parent;
            this.start = _start;
            this.count = _count;
            // -1 means that no row of the block is critical yet.
            this.cid = -1;
        }

        public void Dispose()
        {
            this.parent = null;
        }

        public override string ToString()
        {
            return string.Format("FBDViewRowBlock{{ ({0}~{1}), CID={2} }}", this.Start, this.End, this.CID);
        }

        private FBDDiagramViewModel parent;
        public FBDDiagramViewModel Parent { get { return this.parent; } }
        private int start;
        public int Start { get { return this.start; } }
        private int count;
        public int Count { get { return this.count; } }
        /// <summary>
        /// The end is inclusive: Start 10 with Count 3 gives End 12. Count 0 gives an End below
        /// Start, so CreateRow adds nothing.
        /// </summary>
        public int End { get { return this.start + this.count - 1; } }
        private int cid;
        public int CID { get { return this.cid; } set { this.cid = value; } }

        /// <summary>
        /// The clone keeps parent, start and count, but its CID starts again at -1.
        /// </summary>
        public FBDViewRowBlock Clone()
        {
            return new FBDViewRowBlock(this.parent, this.start, this.count);
        }
        
        public void CreateRow(IList<FBDViewRowCore> rows, Enum_FBDViewRowType _type, FBDDiagramModel _diagram, int _row)
        {
            // Each row gets its absolute index i and its index within the block, i - Start, which
            // FBDViewRowCore keeps as BID.
            for (int i = this.Start; i <= this.End; i++)
            {
                rows.Add(new FBDViewRowCore(this.parent, this, _type, _diagram, i, _row, i - this.Start));
            }
        }
        public void CreateRow(IList<FBDViewRowCore> rows, Enum_FBDViewRowType _type, FBDNetworkModel _network, int _row)
        {
            for (int i = this.Start; i <= this.End; i++)
            {
                rows.Add(new FBDViewRowCore(this.parent, this, _type, _network, i, _row, i - this.Start));
            }
        }
        /// <summary>
        /// The first _num1 rows get _type1 and the rest get _type2. Example: Start 5, Count 4 and
        /// _num1 1 give row 5 of _type1 and rows 6 to 8 of _type2. A _num1 larger than Count still
        /// adds _num1 rows of _type1.
        /// </summary>
        public void CreateRow2(IList<FBDViewRowCore> rows, Enum_FBDViewRowType _type1, int _num1, Enum_FBDViewRowType _type2, FBDNetworkModel _network, int _row)
        {
            for (int i = this.Start; i < this.Start + _num1; i++)
            {
                rows.Add(new FBDViewRowCore(this.parent, this, _type1, _network, i, _row, i - this.Start));
            }
            for (int i = this.Start + _num1; i <= this.End; i++)
            {
                rows.Add(new FBDViewRowCore(this.parent, this, _type2, _network, i, _row, i - this.Start));
            }
        }
        
        //--------------------------------------------------//
        //块关键行相关

        /// <summary>
        /// 获取实际Y坐标
        /// </summary>
        public double GetActualY()
        {
            if (this.parent == null)
                return 0;
            // A block that starts more than one row past the last visible row is placed at the
            // viewport's full height.
            if (this.Start > this.parent.YEnd + 1)
                return this.parent.ActualHeight;
            int i = this.parent.YStart;
            int j = this.Start;
            double y = 0;
            // Sums the heights of the rows between the first visible row YStart and the block's
            // Start: the sum is positive when the block lies below YStart and negative when above.
            // Indexes outside RowItems are skipped. Example: YStart 2 and Start 5 add the heights
            // of rows 2, 3 and 4.
            if (i < j)
            {
                for (int k = i; k < j; k++)
                {
                    if (k >= 0 && k < this.parent.RowItems.Count())
                    {
                        var ki = this.parent.RowItems[k];
                        y += ki.GetActualHeight();
                    }
                }
            }
            else if (i > j)
            {
                for (int k = j; k < i; k++)
                {
                    if (k >= 0 && k < this.parent.RowItems.Count())
                    {
                        var ki = this.parent.RowItems[k];
                        y -= ki.GetActualHeight();
                    }
                }
            }
            return y;
        }

        /// <summary>
        /// 将关键行元素从全局列表中移除
        /// </summary>
        public void RemoveViewFromIsland()
        {
            if (this.parent == null)
                return;
            // Without a valid critical row that has a view, there is nothing to remove.
            if (this.CID < 0 || this.CID >= this.parent.RowItems.Count())
                return;
            var crow = this.parent.RowItems[this.CID];
            if (crow.View == null)
                return;
            bool fi = false;
            // The scan also covers one row before and one row after the block. Any other row there
            // with a view keeps the critical row's text box and table line in place.
            for (int i = this.Start - 1; i <= this.End + 1; i++)
            {
                if (i >= 0 && i < this.parent.RowItems.Count() && i != this.CID && this.parent.RowItems[i].View != null)
                {
                    fi = true;
                    break;
                }
            }
            if (!fi)
            {
                if (crow.TextBox != null)
                    FBDViewTextBox.Dispose(crow.TextBox);                          //移除小键盘
                if (crow.TableLine != null)
                    FBDViewTableLine.Dispose(crow.TableLine);                      //移除表格线
            }
        }
    }
}
