/*
 * Models one row of a diagram view, identified by its absolute index ID, its Row value and its
 * position BID inside an FBDViewRowBlock. It holds the FBDViewRow currently showing it, if any,
 * and the overlays attached to it: a text box, a table line, an insertion marker and link points.
 * The View, TextBox, TableLine and ViewInsert setters keep those overlays in the view's Children
 * as views come and go. The View setter also passes the block's critical row on to another shown
 * row and reopens the parent's pending text box on a matching row. Heights and Y offsets follow
 * from the row type, BID and the block's position.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using SolmeLin.Shell;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class FBDViewRowCore : IDisposable
    {
        /// <summary>
        /// Diagram-level constructor. Network stays null, which Clone uses to choose the matching
        /// constructor.
        /// </summary>
        public FBDViewRowCore(FBDDiagramViewModel _parent, FBDViewRowBlock _block, Enum_FBDViewRowType _type, FBDDiagramModel _diagram, int _id, int _row, int _bid)
        {
            this.parent = _parent;
            this.block = _block;
            this.type = _type;
            this.diagram = _diagram;
            this.network = null;
            this.id = _id;
            this.row = _row;
            this.bid = _bid;
            this.view = null;
            this.linkpoints = new List<FBDViewLinkPoint>();
        }

        /// <summary>
        /// Network-level constructor. Diagram is taken from the network's Parent, or is null when
        /// _network is null.
        /// </summary>
        public FBDViewRowCore(FBDDiagramViewModel _parent, FBDViewRowBlock _block, Enum_FBDViewRowType _type, FBDNetworkModel _network, int _id, int _row, int _bid)
        {
            this.parent = _parent;
            this.block = _block;
            this.type = _type;
            this.diagram = _network?.Parent;
            this.network = _network;
            this.id = _id;
            this.row = _row;
            this.bid = _bid;
            this.view = null;
            this.linkpoints = new List<FBDViewLinkPoint>();
        }

        /// <summary>
        /// 将该行移除，请在清空行所有列元素后调用
        /// </summary>
        public void Dispose()
        {
            // A core whose parent is null counts as already disposed, so a second Dispose does
            // nothing. The View, TextBox, TableLine and ViewInsert setters and the link point
            // methods likewise return early.
            if (this.parent == null)
                return;
            if (this.textbox != null)
                FBDViewTextBox.Dispose(this.textbox);                          //移除小键盘
            if (this.tableline != null)
                FBDViewTableLine.Dispose(this.tableline);                      //移除表格线
            // ViewInsert_Remove takes no row argument, so it is called whenever this row holds the
            // insertion marker.
            if (this.viewinsert != null)
                FBDUnitViewModel.ViewInsert_Remove();                          //移除插入符
            // This runs before parent is cleared, because LinkPoint_Linking_End returns early when
            // there is no parent.
            this.LinkPoint_Linking_End();
            this.parent = null;
            this.block = null;
            this.diagram = null;
            this.network = null;
            this.view = null;
            this.linkpoints = null;
        }

        public override string ToString()
        {
            return string.Format("FBDViewRowCore {{ ID={0}, Row={1}, Type={2}, Block={3} }}", this.ID, this.Row, this.Type, this.Block);
        }

        private FBDDiagramViewModel parent;
        public FBDDiagramViewModel Parent { get { return this.parent; } }
        private FBDViewRowBlock block;
        public FBDViewRowBlock Block { get { return this.block; } }
        private Enum_FBDViewRowType type;
        public Enum_FBDViewRowType Type { get { return this.type; } }
        private FBDDiagramModel diagram;
        public FBDDiagramModel Diagram { get { return this.diagram; } }
        private FBDNetworkModel network;
        public FBDNetworkModel Network { get { return this.network; } }
        private int id;
        public int ID { get { return this.id; } }
        private int row;
        public int Row { get { return this.row; } }
        private int bid;
        public int BID { get { return this.bid; } }
        private FBDViewRow view;
        public FBDViewRow View { get { return this.view; } set { this._SetView(value); } }
        private FBDViewTextBox textbox;
        public FBDViewTextBox TextBox { get { return this.textbox; } set { this._SetTextBox(value); } }
        private FBDViewTableLine tableline;
        public FBDViewTableLine TableLine { get { return this.tableline; } set { this._SetTableLine(value); } }
        private FBDViewInsert viewinsert;
        public FBDViewInsert ViewInsert { get { return this.viewinsert; } set { this._SetViewInsert(value); } }
        private List<FBDViewLinkPoint> linkpoints;
        /// <summary>
        /// This is the live list. Adding to it directly skips putting the point into the view,
        /// which LinkPoint_Add also does.
        /// </summary>
        public IList<FBDViewLinkPoint> LinkPoints { get { return this.linkpoints; } }
        
        /// <summary>
        /// The copy gets a cloned block with CID -1 and starts with no view, overlays or link
        /// points. A null Network selects the diagram constructor.
        /// </summary>
        public FBDViewRowCore Clone()
        {
            FBDViewRowBlock _block = this.block.Clone();
            if (this.network == null)
                return new FBDViewRowCore(this.parent, _block, this.type, this.diagram, this.id, this.row, this.bid);
            return new FBDViewRowCore(this.parent, _block, this.type, this.network, this.id, this.row, this.bid);
        }

        protected void _SetView(FBDViewRow _view)
        {
            if (this.parent == null)
                return;
            // A row that gains a view while having none becomes the block's critical row if the
            // block has none. Its stored overlays are placed into the new view.
            if (this.view == null && _view != null)
            {
                if (this.block != null && this.block.CID < 0)
                    this.block.CID = this.ID;
                if (this.textbox != null)
                    _view.Children.Add(this.textbox);
                if (this.tableline != null)
                    _view.Children.Add(this.tableline);
                if (this.viewinsert != null)
                    _view.Children.Add(this.viewinsert);
            }
            else if (this.view != null && _view == null)
            {
                // A critical row that loses its view hands the role to another shown row of the
                // block. Above YStart, it searches downward from min(YEnd, End) and takes the
                // highest shown index. At or past YStart + YCount, it searches upward from
                // max(YStart, Start) and takes the lowest. Example: block 10..14, YStart 12, YEnd
                // 20, row 10 leaving tries 14, 13, 12, 11. If nothing is found, CID stays -1.
                if (this.block != null && this.block.CID == this.ID)
                {
                    this.block.CID = -1;
                    if (this.ID < parent.YStart)
                    {
                        for (int i = Math.Min(this.parent.YEnd, this.block.End); i > this.ID; i--)
                        {
                            if (this.parent.RowItems[i].View != null)
                            {
                                this.block.CID = i;
                                break;
                            }
                        }
                    }
                    else if (this.ID >= this.parent.YStart + this.parent.YCount)
                    {
                        for (int i = Math.Max(this.parent.YStart, this.block.Start); i < this.ID; i++)
                        {
                            if (this.parent.RowItems[i].View != null)
                            {
                                this.block.CID = i;
                                break;
                            }
                        }
                    }
                }
                // Overlays and link points are torn down together with the view.
                if (this.textbox != null)
                    FBDViewTextBox.Dispose(this.textbox);                          //移除小键盘
                if (this.tableline != null)
                    FBDViewTableLine.Dispose(this.tableline);                      //移除表格线
                if (this.viewinsert != null)
                    FBDUnitViewModel.ViewInsert_Remove();                          //移除插入符
                this.LinkPoint_Linking_End();
                // Repaints whichever row is critical now, whether or not the role just moved.
                if (this.block.CID >= 0 &&
                    this.block.CID < this.parent.RowItems.Count())
                    this.parent.RowItems[this.block.CID].View?.InvalidateVisual();
            }
            // The new view is stored only after the branches above, which test the old value.
            this.view = _view;
            // When the parent has an open text box whose row has the same type, network, Row and
            // BID as this one, and this row holds none, a text box is added here for the same
            // column. It carries the value or unit being edited, if any. Rows are matched by these
            // fields, not by identity.
            if (this.parent.TextBoxCore?.Row != null && this.parent.TextBoxCore?.Column != null)
            {
                FBDViewRowCore rt = this.parent.TextBoxCore.Row;
                // The column core is looked up by the text box column's ID in ColumnItems.
                FBDViewColumnCore ct = this.parent.ColumnItems[this.parent.TextBoxCore.Column.ID];
                if (this.Type == rt.Type && this.Network == rt.Network && this.Row == rt.Row && this.BID == rt.BID && this.TextBox == null)
                {
                    if (this.parent.TextBoxCore.Val != null)
                        FBDUnitViewModel.PropTextBox_Add(this, ct, this.parent.TextBoxCore.Val);
                    else if (this.parent.TextBoxCore.Unit != null)
                        FBDUnitViewModel.PropTextBox_Add(this, ct, this.parent.TextBoxCore.Unit);
                    else
                        FBDUnitViewModel.PropTextBox_Add(this, ct);
                }
            }
        }

        protected void _SetTextBox(FBDViewTextBox value)
        {
            if (this.parent == null)
                return;
            // The old element is swapped out of the view only while a view is attached. Without a
            // view the element is just stored, and _SetView adds it to the next view.
            if (this.textbox != null && this.view != null)
                this.view.Children.Remove(this.textbox);
            this.textbox = value;
            if (this.textbox != null && this.view != null)
                this.view.Children.Add(this.textbox);
        }

        /// <summary>
        /// Same view handling as _SetTextBox, applied to the table line.
        /// </summary>
        protected void _SetTableLine(FBDViewTableLine value)
        {
            if (this.parent == null)
                return;
            if (this.tableline != null && this.view != null)
                this.view.Children.Remove(this.tableline);
            this.tableline = value;
            if (this.tableline != null && this.view != null)
                this.view.Children.Add(this.tableline);
        }

        /// <summary>
        /// Same view handling as _SetTextBox, applied to the insertion marker.
        /// </summary>
        protected void _SetViewInsert(FBDViewInsert value)
        {
            if (this.parent == null)
                return;
            if (this.viewinsert != null && this.view != null) 
                this.view.Children.Remove(this.viewinsert);
            this.viewinsert = value;
            if (this.viewinsert != null && this.view != null)
                this.view.Children.Add(this.viewinsert);
        }
        
        //--------------------------------------------------//
        //块关键行相关

        /// <summary>
        /// 检查此行是否为Block的关键行
        /// </summary>
        public bool IsCritical()
        {
            // A row is critical when the block's CID equals its ID. A row without a block is never
            // critical.
            return this.block != null && this.block.CID == this.ID;
        }

        /// <summary>
        /// 获取实际Y坐标
        /// </summary>
        public double GetActualY()
        {
            if (this.block == null)
                return 0;
            // Starts from the block's offset relative to YStart and adds the heights of the block
            // rows before this one. Example: BID 2 adds the heights of rows Start and Start + 1.
            double y = this.block.GetActualY();
            for (int i = 0; i < this.bid; i++)
            {
                int j = this.block.Start + i;
                if (j >= 0 && j <= this.parent.RowItems.Count())
                    y += this.parent.RowItems[j].GetActualHeight();
            }
            return y;
        }

        /// <summary>
        /// 获取实际行高度
        /// </summary>
        public double GetActualHeight()
        {
            // Height depends only on type and BID. A block's first row is its title or unit row,
            // and later rows are comment or line rows.
            switch (this.Type)
            {
                case Enum_FBDViewRowType.NetworkComment:
                    return (this.bid == 0) ? FBDViewRow.NetworkTitleHeight : FBDViewRow.NetworkCommentHeight;
                case Enum_FBDViewRowType.DiagramComment:
                    return (this.bid == 0) ? FBDViewRow.DiagramTitleHeight : FBDViewRow.DiagramCommentHeight;
                case Enum_FBDViewRowType.Unit:
                    return (this.bid == 0) ? FBDUnitViewModel.UnitHeight : FBDUnitViewModel.CommentHeight;
                case Enum_FBDViewRowType.Table:
                    // A table's first row adds the top margin to the title height. Its last row
                    // adds the bottom margin to the line height. A one-row table falls only into
                    // the first case.
                    if (this.bid == 0)
                        return FBDViewRow.TableTitleHeight + FBDViewRow.TableMarginTop;

                    if (this.bid == this.block.Count - 1)
                        return FBDViewRow.TableLineHeight + FBDViewRow.TableMarginBottom;

                    return FBDViewRow.TableLineHeight;
                // Other row types take no height.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The point goes into the shown view when there is one and always into the row's own list,
        /// which LinkPoint_Linking_End walks.
        /// </summary>
        public void LinkPoint_Add(FBDViewLinkPoint pt)
        {
            if (this.parent == null)
                return;
            if (this.view != null && this.view.Children != null)
                this.view.Children.Add(pt);
            this.linkpoints.Add(pt);
        }

        public void LinkPoint_Remove(FBDViewLinkPoint pt)
        {
            if (this.parent == null)
                return;
            if (this.view != null && this.view.Children != null)
                this.view.Children.Remove(pt);
            this.linkpoints.Remove(pt);
        }

        /// <summary>
        /// Only unit rows get link points. For each visible column from XStart to XEnd, a point is
        /// created at the unit's left link point, else at its right one, else at a horizontal or
        /// vertical line point with its offset. A point already held by FBDUnitViewModel.LinkPoint
        /// is skipped.
        /// </summary>
        public void LinkPoint_Linking_Start()
        {
            if (this.parent == null)
                return;
            if (this.type != Enum_FBDViewRowType.Unit)
                return;
            for (int i = this.parent.XStart; i <= this.parent.XEnd; i++)
            {
                if (i < 0 || i >= this.parent.ColumnItems.Count())
                    continue;
                var ct = this.parent.ColumnItems[i];
                var posi = new FBDViewPosition(this, ct, 0, 0);
                var postL = posi.GetLeftLinkPoint();
                var postR = posi.GetRightLinkPoint();
                if (postL != null)
                {
                    // The left point takes precedence, so a column with both left and right points
                    // gets only the left one.
                    if(FBDUnitViewModel.LinkPoint.Val != postL)
                    {
                        var pt = FBDViewLinkPoint.Create();
                        pt.Column = ct;
                        pt.Val = postL;
                        pt.Row = this;
                    }
                }
                else if (postR != null)
                {
                    if (FBDUnitViewModel.LinkPoint.Val != postR)
                    {
                        var pt = FBDViewLinkPoint.Create();
                        pt.Column = ct;
                        pt.Val = postR;
                        pt.Row = this;
                    }
                }
                else
                {
                    int offset;
                    var unitH = posi.GetHLineLinkPoint(out offset);
                    // The horizontal line lookup is tried before the vertical one. The offset
                    // comes from whichever lookup succeeded.
                    if (unitH == null) unitH = posi.GetVLineLinkPoint(out offset);
                    if (unitH != null)
                    {
                        // An existing line point counts as the current one only when both the unit
                        // and the offset are equal.
                        if (FBDUnitViewModel.LinkPoint.Unit != unitH || FBDUnitViewModel.LinkPoint.Offset != offset)
                        {
                            var pt = FBDViewLinkPoint.Create();
                            pt.Column = ct;
                            pt.Unit = unitH;
                            pt.Offset = offset;
                            pt.Row = this;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tears down every link point of a unit row. The one that is FBDUnitViewModel.LinkPoint
        /// goes through LinkPoint_Remove, and the others are disposed.
        /// </summary>
        public void LinkPoint_Linking_End()
        {
            if (this.parent == null)
                return;
            if (this.type != Enum_FBDViewRowType.Unit)
                return;
            // The loop runs over a snapshot, so it stays valid if removing a point edits
            // linkpoints.
            foreach (var pt in this.linkpoints.ToArray())
            {
                if (pt == FBDUnitViewModel.LinkPoint)
                    FBDUnitViewModel.LinkPoint_Remove();
                else
                    pt.Dispose();
            }
        }
    }
}
