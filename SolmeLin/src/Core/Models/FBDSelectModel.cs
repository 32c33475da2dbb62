/*
 * Tracks the editor cursor over a function-block diagram. The diagram is a list of networks, each
 * with a cell grid and an optional label table. The cursor can be idle, a single cell or block, a
 * rectangle, a range of whole networks, a label row or a drag target. Select*, Move*, Expand* and
 * ExpandClick only rewrite the position fields (x, y, w, h, d, n0, n1, vid), then raise Changed
 * and refresh the main view. SelectedItem and the other Selected* properties recompute their items
 * from those fields on each read. The Line* operations add wires through the parent diagram and
 * then move the cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using SolmeLin.Core;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// FBD图选类
    /// </summary>
    public class FBDSelectModel : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Bit flags combined in d. Most anchor math reads only the RIGHT and DOWN bits: a set bit
        /// picks the right or bottom edge (x+w-1, y+h-1), otherwise the left or top edge (x, y).
        /// These are mutable statics, not constants.
        /// </summary>
        public static int DIRECTION_LEFT = 1;       // x-1
        public static int DIRECTION_RIGHT = 2;      // x+1
        public static int DIRECTION_UP = 4;
        public static int DIRECTION_DOWN = 8;

        // 父模型
        private FBDDiagramModel parent;

        //-----选择区域-----
        // 选择位置
        private FBDNetworkModel owner;
        // 当前选择状态
        private Enum_FBDSelectStatus status;
        // 当前选择的拖动单元
        private FBDUnitModel moveunit;
        // 选择网络参数
        private int n0;     // n0>0：选择owner的x上面n0个网络，n0<=0：选择owner的x及其下面-n0个网络；
        /// <summary>
        /// As the code uses them, a CROSS selection covers network IDs owner.ID-n0 through
        /// owner.ID+n1 inclusive, clipped to the parent's network list; for example owner.ID=5,
        /// n0=2, n1=0 covers networks 3, 4 and 5.
        /// </summary>
        private int n1;     // n1>0：选择owner的x及其上面n1个网络，n1<=0：选择owner的x下面-n1个网络；
        // 选择点参数
        private int x;      // 选择单元的x
        /// <summary>
        /// x and y are the top-left cell of the selection in the owner's grid; in TABLE mode x is
        /// the table column and y the label row.
        /// </summary>
        private int y;      // 选择单元的y
        private int w;      // 选择单元的宽
        private int h;      // 选择单元的高
        /// <summary>
        /// d holds which edges of a rectangle are the moving ones; 0 means none chosen yet, and the
        /// move and expand methods fill it in on demand.
        /// </summary>
        private int d;      // 多元素扩选方向
        /// <summary>
        /// vid is -1 unless SelectValue picked a specific pin, in which case it holds that value's
        /// ID.
        /// </summary>
        private int vid;    // 逻辑值选择编号

        /// <summary>
        /// Starts idle with no owner; the numeric position fields keep their default of zero until
        /// a Select* call sets them.
        /// </summary>
        public FBDSelectModel(FBDDiagramModel _parent)
        {
            parent = _parent;
            owner = null;
            status = Enum_FBDSelectStatus.IDLE;
            view = null;
            moveunit = null;
        }

        /// <summary>
        /// Drops the references this object holds; afterwards owner is null, so every Move* and
        /// Expand* method returns at its first check.
        /// </summary>
        public void Dispose()
        {
            parent = null;
            owner = null;
            view = null;
            moveunit = null;
        }

        //-----getter&setter-----
        public FBDDiagramModel Parent { get { return parent; } }
        public FBDNetworkModel Owner { get { return owner; } }
        public Enum_FBDSelectStatus Status { get { return status; } }
        public FBDUnitModel MoveUnit { get { return moveunit; } }
        public int N0 { get { return n0; } }
        public int N1 { get { return n1; } }
        public int X { get { return x; } }
        public int Y { get { return y; } }
        public int W { get { return w; } }
        public int H { get { return h; } }
        public int D { get { return d; } }
        public int VID { get { return vid; } }
        /// <summary>
        /// In SINGLE mode this returns the unit covering (x,y). On an empty cell it falls back to a
        /// pin touching that cell: an output pin of the unit just to the left, or an input pin of
        /// the unit just to the right, on the same row. In TABLE mode it returns the label row y,
        /// or null when y is out of range. Every other status gives null.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                if (Status == Enum_FBDSelectStatus.SINGLE)
                {
                    FBDUnitModel res = owner?.GetChild(x, y);
                    if (res != null)
                        return res;
                    FBDUnitModel left = owner?.GetChild(x - 1, y);
                    FBDUnitModel right = owner?.GetChild(x + 1, y);
                    FBDValueModel val = null;
                    // Pin rows are relative to their unit, so the match adds the unit's Y: a left
                    // unit at Y=2 with an output pin at v.Y=1 matches cursor row y=3.
                    if ((val = left?.Children?.FirstOrDefault(v => left.Y + v.Y == y && v.Format.IsOutput())) != null)
                        return val;
                    if ((val = right?.Children?.FirstOrDefault(v => right.Y + v.Y == y && v.Format.IsInput())) != null)
                        return val;
                }
                if (Status == Enum_FBDSelectStatus.TABLE)
                {
                    if (owner == null || y < 0 || y >= owner.Labels.Count())
                        return null;
                    return owner.Labels[y];
                }
                return null;
            }
        }
        /// <summary>
        /// Lazy iterator, so nothing is computed until the caller enumerates. SINGLE yields the
        /// selected unit, if it is one. MULTIPLE scans every cell of the rectangle and yields both
        /// the unit and the vertical line found there. CROSS yields every unit of every network in
        /// range. Units spanning several cells are met more than once, so each yielded unit is
        /// stamped with a fresh time value and skipped when seen with that stamp again. The stamps
        /// are written into the units as a side effect.
        /// </summary>
        public IEnumerable<FBDUnitModel> SelectedItems
        {
            get
            {
                if (owner != null && Status == Enum_FBDSelectStatus.SINGLE)
                {
                    if (SelectedItem is FBDUnitModel)
                        yield return SelectedItem as FBDUnitModel;
                }
                if (owner != null && Status == Enum_FBDSelectStatus.MULTIPLE)
                {
                    int t = FBDUnitModel.GetTime();
                    for (int tx = x; tx < x + w; tx++)
                    {
                        for (int ty = y; ty < y + h; ty++)
                        {
                            FBDUnitModel m = owner.GetChild(tx, ty);
                            // Vertical lines are looked up separately from ordinary children and
                            // yielded as units too.
                            FBDVLineModel v = owner.GetVLine(tx, ty);
                            // The check against t is what keeps a multi-cell block from being
                            // returned once per covered cell.
                            if (m != null && m.Time != t)
                            {
                                m.Time = t;
                                yield return m;
                            }
                            if (v != null && v.Time != t)
                            {
                                v.Time = t;
                                yield return v;
                            }
                            v = null;
                        }
                    }
                }
                if (owner != null && Status == Enum_FBDSelectStatus.CROSS)
                {
                    int t = FBDUnitModel.GetTime();
                    // Walks the inclusive ID range from the n0/n1 pair; IDs outside the parent's
                    // network list are skipped rather than failing.
                    for (int tid = owner.ID - n0; tid <= owner.ID + n1; tid++)
                    {
                        if (tid < 0 || tid >= parent.Children.Count())
                            continue;
                        FBDNetworkModel tn = parent.Children[tid];
                        foreach (FBDUnitModel m in tn.Children)
                        {
                            if (m == null || m.Time == t)
                                continue;
                            m.Time = t;
                            yield return m;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Yields the networks of a CROSS range in ascending ID order, skipping IDs past either end
        /// of the list; every other status yields nothing.
        /// </summary>
        public IEnumerable<FBDNetworkModel> SelectedNetworks
        {
            get
            {
                if (owner != null && Status == Enum_FBDSelectStatus.CROSS)
                {
                    int t = FBDUnitModel.GetTime();
                    for (int tid = owner.ID - n0; tid <= owner.ID + n1; tid++)
                    {
                        if (tid < 0 || tid >= parent.Children.Count())
                            continue;
                        FBDNetworkModel tn = parent.Children[tid];
                        yield return tn;
                    }
                }
            }
        }
        /// <summary>
        /// TABLE yields the one label under the cursor. MULTLABEL yields labels for rows y through
        /// y+h-1, skipping rows outside the owner's label list. With no owner it yields nothing.
        /// </summary>
        public IEnumerable<IFBDLabelTableItem> SelectedLabels
        {
            get
            {
                if (owner == null)
                    yield break;
                if (Status == Enum_FBDSelectStatus.TABLE)
                {
                    if (SelectedItem is IFBDLabelTableItem)
                        yield return SelectedItem as IFBDLabelTableItem;
                }
                if (Status == Enum_FBDSelectStatus.MULTLABEL)
                {
                    for (int ty = y; ty < y + h; ty++)
                    {
                        if ( ty < 0 || ty >= owner.Labels.Count() )
                            continue;
                        yield return owner.Labels[ty];
                    }
                }
            }
        }

        //-----view&viewex-----
        private IFBDSelectView view;
        private IFBDSelectView viewex;
        /// <summary>
        /// The setter routes by runtime type: an FBDSelectViewEx goes into viewex, anything else
        /// into view. Only view is refreshed by the selection methods. The getter uses as, so it
        /// returns null when the stored view is not an FBDSelectView.
        /// </summary>
        public FBDSelectView View { get { return view as FBDSelectView; } set
            {
                if (value is FBDSelectViewEx)
                    viewex = value as FBDSelectViewEx;
                else
                    view = value;
            } }
        public FBDSelectViewEx ViewEx { get { return viewex as FBDSelectViewEx; } set { viewex = value; } }

        //-----操作函数-----
        public event EventHandler Changed;
        #region IDLE
        /// <summary>
        /// Clears the owner but leaves x, y, w, h and d untouched. Like every mutator here, it
        /// raises Changed before refreshing the view.
        /// </summary>
        public void SelectIdle()
        {
            status = Enum_FBDSelectStatus.IDLE;
            owner = null;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        #endregion
        #region SINGLE
        /// <summary>
        /// This overload keeps the current owner and only changes position; callers must already
        /// have set an owner for the selection to resolve to anything.
        /// </summary>
        public void SelectSingle(int _x, int _y, int _w, int _h)
        {
            status = Enum_FBDSelectStatus.SINGLE;
            moveunit = null;
            x = _x;
            y = _y;
            w = _w;
            h = _h;
            d = 0;
            vid = -1;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// Unlike the overload that takes an owner, this one leaves moveunit as it was.
        /// </summary>
        public void SelectMultiple(int _x, int _y, int _w, int _h)
        {
            status = Enum_FBDSelectStatus.MULTIPLE;
            x = _x;
            y = _y;
            w = _w;
            h = _h;
            d = 0;
            vid = -1;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// Resets d and vid, so later moves start again from the top-left anchor with no pin
        /// chosen.
        /// </summary>
        public void SelectSingle(FBDNetworkModel _owner, int _x, int _y, int _w, int _h)
        {
            status = Enum_FBDSelectStatus.SINGLE;
            owner = _owner;
            moveunit = null;
            x = _x;
            y = _y;
            w = _w;
            h = _h;
            d = 0;
            vid = -1;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// MOVELINE marks a drag target. moveunit is deliberately not cleared here, so the block
        /// remembered by ExpandClick survives while the target follows the pointer.
        /// </summary>
        public void SelectMoveTo(FBDNetworkModel _owner, int _x, int _y, int _w, int _h)
        {
            status = Enum_FBDSelectStatus.MOVELINE;
            owner = _owner;
            x = _x;
            y = _y;
            w = _w;
            h = _h;
            d = 0;
            vid = -1;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        public void SelectMultiple(FBDNetworkModel _owner, int _x, int _y, int _w, int _h)
        {
            status = Enum_FBDSelectStatus.MULTIPLE;
            owner = _owner;
            moveunit = null;
            x = _x;
            y = _y;
            w = _w;
            h = _h;
            d = 0;
            vid = -1;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// Only n0 and n1 define the range; x, y, w and h are left as they were.
        /// </summary>
        public void SelectCross(FBDNetworkModel _owner, int _n0, int _n1)
        {
            status = Enum_FBDSelectStatus.CROSS;
            owner = _owner;
            moveunit = null;
            n0 = _n0;
            n1 = _n1;
            d = 0;
            vid = -1;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// A click inside an H_RECT or V_RECT block selects the whole block. For example, a click
        /// at (5,3) on a block at X=4, Y=2, Width=3, Height=4 gives x=4, y=2, w=3, h=4. Any other
        /// cell becomes a 1x1 selection at the click, and a null network makes the cursor idle.
        /// </summary>
        public void SelectClick(FBDNetworkModel _owner, int _x, int _y)
        {
            if (_owner == null)
            {
                SelectIdle();
                return;
            }
            FBDUnitModel res = _owner.GetChild(_x, _y);
            if (res?.Type?.Shape == Enum_FBDUnitShape.H_RECT || res?.Type?.Shape == Enum_FBDUnitShape.V_RECT)
                SelectSingle(_owner, res.X, res.Y, res.Width, res.Height);
            else
                SelectSingle(_owner, _x, _y, 1, 1);
        }
        /// <summary>
        /// Selects label row _y, column _x of the network's label table as a 1x1 cell. d and vid
        /// are kept, so a direction set by the caller still applies to the next move.
        /// </summary>
        public void SelectTable(FBDNetworkModel _owner, int _x, int _y)
        {
            if (_owner == null)
            {
                SelectIdle();
                return;
            }
            status = Enum_FBDSelectStatus.TABLE;
            owner = _owner;
            moveunit = null;
            x = _x;
            y = _y;
            w = h = 1;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// Needs the chain value → unit → network to be complete, and goes idle if any link is
        /// null. It selects the whole owning unit and records the pin in vid.
        /// </summary>
        public void SelectValue(FBDValueModel _val)
        {
            if (_val == null)
            {
                SelectIdle();
                return;
            }
            FBDUnitModel fm = _val.Parent;
            if (fm == null)
            {
                SelectIdle();
                return;
            }
            FBDNetworkModel om = fm.Parent;
            if (om == null)
            {
                SelectIdle();
                return;
            }
            status = Enum_FBDSelectStatus.SINGLE;
            owner = om;
            moveunit = null;
            x = fm.X;
            y = fm.Y;
            w = fm.Width;
            h = fm.Height;
            d = 0;
            vid = _val.ID;
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        #endregion
        #region MOVE
        /// <summary>
        /// In SINGLE or TABLE mode d is forced to UP|LEFT, so the step starts from the top-left
        /// cell. In MULTIPLE mode the existing d picks the moving corner, and the rectangle
        /// collapses to one cell next to it. For example, x=2, w=3, y=1, h=2 with d=RIGHT|DOWN
        /// gives corner (4,2) and a click at (3,2). Nothing happens at column 0.
        /// </summary>
        public void MoveLeft()
        {
            if (owner == null)
                return;
            if (Status == Enum_FBDSelectStatus.SINGLE || Status == Enum_FBDSelectStatus.TABLE)
                d = DIRECTION_UP | DIRECTION_LEFT;
            int tx = ((d & DIRECTION_RIGHT) != 0) ? (x + w - 1) : (x);
            int ty = ((d & DIRECTION_DOWN) != 0) ? (y + h - 1) : (y);
            if (tx - 1 < 0)
                return;
            if (Status == Enum_FBDSelectStatus.TABLE || Status == Enum_FBDSelectStatus.MULTLABEL )
                SelectTable(owner, tx - 1, ty);
            else
                SelectClick(owner, tx - 1, ty);
        }
        /// <summary>
        /// In SINGLE mode the anchor is the right edge, so the cursor steps past the full width of
        /// a wide block: a block at x=4, w=3 leads to column 7. The owner's grid width bounds the
        /// move even in table mode, and table columns are further capped below 4.
        /// </summary>
        public void MoveRight()
        {
            if (owner == null)
                return;
            if (Status == Enum_FBDSelectStatus.SINGLE)
                d = DIRECTION_UP | DIRECTION_RIGHT;
            int tx = ((d & DIRECTION_RIGHT) != 0) ? (x + w - 1) : (x);
            int ty = ((d & DIRECTION_DOWN) != 0) ? (y + h - 1) : (y);
            if (tx + 1 >= owner.Width)
                return;
            if (Status == Enum_FBDSelectStatus.TABLE || Status == Enum_FBDSelectStatus.MULTLABEL)
            {
                if (tx + 1 >= 4)
                    return;
                SelectTable(owner, tx + 1, ty);
            }
            else
                SelectClick(owner, tx + 1, ty);
        }
        /// <summary>
        /// The target row is one above the anchor (y-1), or y+h-2 when the bottom edge is active.
        /// For a CROSS range the cursor goes to the bottom row, column 0, of the network above the
        /// range. If there is none, it goes to the top of the range's first network, and it does
        /// nothing when that network ID is past the list.
        /// </summary>
        public void MoveUp()
        {
            if (owner == null)
                return;
            if (status == Enum_FBDSelectStatus.SINGLE)
                d = DIRECTION_UP | DIRECTION_LEFT;
            FBDNetworkModel om = owner;
            int tx = ((d & DIRECTION_RIGHT) != 0) ? (x + w - 1) : (x);
            int ty = ((d & DIRECTION_DOWN) != 0) ? (y + h - 2) : (y - 1);
            if (Status == Enum_FBDSelectStatus.CROSS)
            {
                if (owner.ID - n0 - 1 >= 0)
                {
                    om = parent.Children[owner.ID - n0 - 1];
                    tx = 0;
                    ty = om.Height - 1;
                }
                else if (owner.ID - n0 < parent.Children.Count())
                {
                    om = parent.Children[owner.ID - n0];
                    tx = 0;
                    ty = 0;
                }
                else
                    return;
            }

            // The label table sits below the grid in the same network, so moving up from label row
            // 0 lands on that network's bottom grid row.
            if (Status == Enum_FBDSelectStatus.TABLE || Status == Enum_FBDSelectStatus.MULTLABEL)
            {
                if (ty < 0)
                {
                    SelectClick(om, tx, om.Height - 1);
                }
                else
                {
                    SelectTable(om, tx, ty);
                }
            }
            else
            {
                // Leaving the top grid row enters the previous network. If that network shows a
                // non-empty label table, the cursor lands on its last label; otherwise it lands on
                // the bottom grid row with the column clamped to that grid's width. From the first
                // network's top row nothing happens.
                if (ty < 0)
                {
                    if (om.ID - 1 >= 0)
                    {
                        om = parent.Children[om.ID - 1];
                        if (om.Labels.Count() > 0 && (om.ShowMode & Enum_FBDShowMode.TABLE) != 0)
                        {
                            // Table columns run 0 to 3, so wider columns clamp to 3. Column 1 is
                            // folded to 0 unless that network's ladder mode is VERTICAL; for
                            // example tx=7 becomes 3, and tx=1 becomes 0 in horizontal mode.
                            tx = Math.Min(tx, 3);
                            ty = om.Labels.Count() - 1;

                            if (tx == 1 && om.LadderMode != Enum_FBDLadderMode.VERTICAL)
                                tx = 0;

                            SelectTable(om, tx, ty);
                            return;
                        }
                        else
                        {
                            tx = Math.Min(tx, om.Width - 1);
                            ty = om.Height - 1;
                        }
                    }
                    else
                        return;
                }
                SelectClick(om, tx, ty);
            }
        }
        /// <summary>
        /// Mirrors MoveUp: the target row is y+1, or y+h when the bottom edge is active, so the
        /// cursor steps past a tall block. A CROSS range moves to row 0 of the network below it. If
        /// there is none, it moves to the bottom row of the range's last network.
        /// </summary>
        public void MoveDown()
        {
            if (owner == null)
                return;
            if (status == Enum_FBDSelectStatus.SINGLE)
                d = DIRECTION_DOWN | DIRECTION_LEFT;
            FBDNetworkModel om = owner;
            int tx = ((d & DIRECTION_RIGHT) != 0) ? (x + w - 1) : (x);
            int ty = ((d & DIRECTION_DOWN) != 0) ? (y + h) : (y + 1);
            if (Status == Enum_FBDSelectStatus.CROSS)
            {
                if (owner.ID + n1 + 1 < parent.Children.Count())
                {
                    om = parent.Children[owner.ID + n1 + 1];
                    tx = 0;
                    ty = 0;
                }
                else if (owner.ID + n1 < parent.Children.Count())
                {
                    om = parent.Children[owner.ID + n1];
                    tx = 0;
                    ty = om.Height - 1;
                }
                else
                    return; 
            }

            if (Status == Enum_FBDSelectStatus.TABLE || Status == Enum_FBDSelectStatus.MULTLABEL)
            {
                // Past the last label row the cursor enters the next network's grid at row 0, with
                // the column clamped to that grid's width. In the last network the call does
                // nothing.
                if (ty >= om.Labels.Count())
                {
                    if (om.ID + 1 < parent.Children.Count())
                    {
                        om = parent.Children[om.ID + 1];
                        tx = Math.Min(tx, om.Width - 1);
                        ty = 0;
                        SelectClick(om, tx, ty);
                        return;
                    }
                    else
                        return;
                }
                else
                    SelectTable(om, tx, ty);
            }
            else
            {
                // Past the bottom grid row the order is this network's label table first, when it
                // is shown and non-empty, then the next network's top grid row.
                if (ty >= om.Height)
                {
                    if (om.Labels.Count() > 0 && (om.ShowMode & Enum_FBDShowMode.TABLE) != 0)
                    {
                        tx = Math.Min(tx, 3);
                        ty = 0;

                        if (tx == 1 && om.LadderMode != Enum_FBDLadderMode.VERTICAL)
                            tx = 0;

                        SelectTable(om, tx, ty);
                        return;
                    }
                    if (om.ID + 1 < parent.Children.Count())
                    {
                        om = parent.Children[om.ID + 1];
                        tx = Math.Min(tx, om.Width - 1);
                        ty = 0;
                    }
                    else
                        return;
                }
                SelectClick(om, tx, ty);
            }
        }
        #endregion
        #region EXPAND
        /// <summary>
        /// A SINGLE selection becomes MULTIPLE with d cleared, and the left edge becomes active
        /// when no horizontal edge is set. If the right edge is active the rectangle shrinks from
        /// the right; at width 1 it flips to growing left. It stops at column 0, and a rectangle
        /// that shrinks to 1x1 returns to SINGLE through SelectClick. For example, SINGLE x=3, w=1
        /// becomes x=2, w=2 with d=LEFT. In CROSS or TABLE mode only d changes before the events
        /// fire.
        /// </summary>
        public void ExpandLeft()
        {
            if (owner == null)
                return;
            if (status == Enum_FBDSelectStatus.SINGLE)
            {
                status = Enum_FBDSelectStatus.MULTIPLE;
                d = 0;
            }
            if ((d & (DIRECTION_LEFT | DIRECTION_RIGHT)) == 0)
            {
                d |= DIRECTION_LEFT;
                d &= ~DIRECTION_RIGHT;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_RIGHT) != 0)
            {
                if (w <= 1)
                {
                    d |= DIRECTION_LEFT;
                    d &= ~DIRECTION_RIGHT;
                }
                else
                    --w;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_LEFT) != 0 && x > 0)
            {
                --x;
                ++w;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && w <= 1 && h <= 1)
            {
                SelectClick(owner, x, y);
                return;
            }
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// Mirror of ExpandLeft. An active left edge shrinks from the left: x=2, w=3, d=LEFT
        /// becomes x=3, w=2. Growth stops where x+w reaches the owner's grid width.
        /// </summary>
        public void ExpandRight()
        {
            if (owner == null)
                return;
            if (status == Enum_FBDSelectStatus.SINGLE)
            {
                status = Enum_FBDSelectStatus.MULTIPLE;
                d = 0;
            }
            if ((d & (DIRECTION_LEFT | DIRECTION_RIGHT)) == 0)
            {
                d |= DIRECTION_RIGHT;
                d &= ~DIRECTION_LEFT;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_LEFT) != 0)
            {
                if (w <= 1)
                {
                    d |= DIRECTION_RIGHT;
                    d &= ~DIRECTION_LEFT;
                }
                else
                {
                    ++x;
                    --w;
                }
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_RIGHT) != 0 && x + w < owner.Width)
                ++w;
            if (status == Enum_FBDSelectStatus.MULTIPLE && w <= 1 && h <= 1)
            {
                SelectClick(owner, x, y);
                return;
            }
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// Growing up from row 0 switches to CROSS with n0=0, n1=1. The CROSS step below then
        /// lowers n1 at once, so the first range holds just the owner network. Later presses first
        /// shrink any networks below the owner (n1), then add one network above while one exists.
        /// For example, from y=0 the first press covers the owner only, and the second gives n0=1.
        /// </summary>
        public void ExpandUp()
        {
            if (owner == null)
                return;
            if (status == Enum_FBDSelectStatus.SINGLE)
            {
                status = Enum_FBDSelectStatus.MULTIPLE;
                d = 0;
            }
            if ((d & (DIRECTION_UP | DIRECTION_DOWN)) == 0)
            {
                d |= DIRECTION_UP;
                d &= ~DIRECTION_DOWN;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_DOWN) != 0)
            {
                if (h <= 1)
                {
                    d |= DIRECTION_UP;
                    d &= ~DIRECTION_DOWN;
                }
                else
                    --h;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_UP) != 0)
            {
                if (y > 0)
                {
                    --y;
                    ++h;
                }
                else
                {
                    status = Enum_FBDSelectStatus.CROSS;
                    n0 = 0;
                    n1 = 1;
                }
            }
            // Shrinking the far side before growing this side makes ExpandUp undo earlier
            // ExpandDown steps one network at a time.
            if (status == Enum_FBDSelectStatus.CROSS)
            {
                if (n1 > 0)
                    --n1;
                else if (owner.ID - n0 - 1 >= 0)
                    ++n0;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && w <= 1 && h <= 1)
            {
                SelectClick(owner, x, y);
                return;
            }
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        /// <summary>
        /// Mirror of ExpandUp. Reaching the bottom row switches to CROSS with n0=1, n1=0, and that
        /// is immediately reduced to the owner alone. Later presses drop networks above the owner
        /// before adding ones below. The bound here is read through owner.Parent rather than
        /// parent.
        /// </summary>
        public void ExpandDown()
        {
            if (owner == null)
                return;
            if (status == Enum_FBDSelectStatus.SINGLE)
            {
                status = Enum_FBDSelectStatus.MULTIPLE;
                d = 0;
            }
            if ((d & (DIRECTION_UP | DIRECTION_DOWN)) == 0)
            {
                d |= DIRECTION_DOWN;
                d &= ~DIRECTION_UP;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_UP) != 0)
            {
                if (h <= 1)
                {
                    d |= DIRECTION_DOWN;
                    d &= ~DIRECTION_UP;
                }
                else
                {
                    ++y;
                    --h;
                }
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && (d & DIRECTION_DOWN) != 0)
            {
                if (y + h < owner.Height)
                    ++h;
                else
                {
                    status = Enum_FBDSelectStatus.CROSS;
                    n0 = 1;
                    n1 = 0;
                }
            }
            if (status == Enum_FBDSelectStatus.CROSS)
            {
                if (n0 > 0)
                    --n0;
                else if (owner.ID + n1 + 1 < owner.Parent.Children.Count())
                    ++n1;
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE && w <= 1 && h <= 1)
            {
                SelectClick(owner, x, y);
                return;
            }
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        #endregion
        #region EXPAND_MOUSE
        /// <summary>
        /// Extends the selection to a clicked cell. With nothing selected it acts as a plain click.
        /// From SINGLE, a click inside the current selection is ignored. In HORIZONTAL ladder mode
        /// without shift, a selected block is remembered in moveunit and the mode becomes MOVELINE
        /// (dragging); otherwise it becomes MULTIPLE. A click on another network turns a rectangle
        /// into a CROSS range.
        /// </summary>
        public void ExpandClick(FBDNetworkModel _owner, int _x, int _y, bool isshift = false)
        {
            if (owner == null || status == Enum_FBDSelectStatus.IDLE)
            {
                SelectClick(_owner, _x, _y);
                return;
            }
            if (status == Enum_FBDSelectStatus.SINGLE)
            {
                if (_x >= x && _x < x + w && _y >= y && _y < y + h)
                    return;
                if (parent.LadderMode == Enum_FBDLadderMode.HORIZONTAL && !isshift
                    && SelectedItem is FBDUnitModel && (
                        (SelectedItem as FBDUnitModel).Type.Shape == Enum_FBDUnitShape.H_RECT ||
                        (SelectedItem as FBDUnitModel).Type.Shape == Enum_FBDUnitShape.V_RECT
                        ))
                {
                    moveunit = SelectedItem as FBDUnitModel;
                    status = Enum_FBDSelectStatus.MOVELINE;
                    d = 0;
                }
                else
                {
                    status = Enum_FBDSelectStatus.MULTIPLE;
                    d = 0;
                }
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE)
            {
                int tx = ((d & DIRECTION_RIGHT) != 0) ? (x + w - 1) : (x);
                int ty = ((d & DIRECTION_DOWN) != 0) ? (y + h - 1) : (y);
                // A click on the corner that is already active would change nothing, so it returns
                // without raising events.
                if (_x == tx && _y == ty)
                    return;
            }
            if (status == Enum_FBDSelectStatus.CROSS)
            {
                // n is the far, moving end of the range: below the owner when n0>0, otherwise at
                // owner.ID+n1.
                int n = (n0 > 0) ? (owner.ID - n0) : (owner.ID + n1);
                if (_owner.ID == n)
                    return;
            }
            // The drag target snaps to a whole block under the pointer, in the same way
            // SelectClick does.
            if (status == Enum_FBDSelectStatus.MOVELINE)
            {
                FBDUnitModel res = _owner.GetChild(_x, _y);
                if (res?.Type?.Shape == Enum_FBDUnitShape.H_RECT || res?.Type?.Shape == Enum_FBDUnitShape.V_RECT)
                    SelectMoveTo(_owner, res.X, res.Y, res.Width, res.Height);
                else
                    SelectMoveTo(_owner, _x, _y, 1, 1);
            }
            else
            {
                // When the rectangle has no active edge yet, the click's side relative to (x,y)
                // chooses it; a click at or beyond the anchor counts as right or down.
                if ((d & (DIRECTION_LEFT | DIRECTION_RIGHT)) == 0)
                {
                    if (_x >= x)
                        d |= DIRECTION_RIGHT;
                    else
                        d |= DIRECTION_LEFT;
                }
                if ((d & (DIRECTION_DOWN | DIRECTION_UP)) == 0)
                {
                    if (_y >= y)
                        d |= DIRECTION_DOWN;
                    else
                        d |= DIRECTION_UP;
                }
            }
            if (status == Enum_FBDSelectStatus.MULTIPLE)
            {
                if (object.ReferenceEquals(_owner, owner))
                {


                    // The fixed corner is the one opposite the active edges, and the new rectangle
                    // spans it and the click. For example, from x=2, y=1, w=h=1, a click at (5,3)
                    // sets d=RIGHT|DOWN and fixes corner (2,1). The result is x=2, y=1, w=4, h=3,
                    // and d again marks the edges the click lies on.
                    int tx = ((d & DIRECTION_LEFT) != 0) ? (x + w - 1) : (x);
                    int ty = ((d & DIRECTION_UP) != 0) ? (y + h - 1) : (y);
                    int lx = Math.Min(tx, _x), tax = Math.Max(tx, _x);
                    int ly = Math.Min(ty, _y), tay = Math.Max(ty, _y);
                    x = lx;
                    y = ly;
                    w = tax - lx + 1;
                    h = tay - ly + 1;
                    d = 0;
                    if (_x == lx) d |= DIRECTION_LEFT;
                    if (_x == tax) d |= DIRECTION_RIGHT;
                    if (_y == ly) d |= DIRECTION_UP;
                    if (_y == tay) d |= DIRECTION_DOWN;
                }
                else
                {
                    // A rectangle cannot span networks, so reaching into another network turns the
                    // selection into a whole-network range.
                    status = Enum_FBDSelectStatus.CROSS;
                    d = 0;
                }
            }
            if (status == Enum_FBDSelectStatus.CROSS)
            {
                // The range always keeps the owner at one end. For example, owner.ID=4 and a click
                // in network 2 give n0=2, n1=0, so networks 2 through 4.
                if (_owner.ID < owner.ID)
                {
                    status = Enum_FBDSelectStatus.CROSS;
                    n0 = owner.ID - _owner.ID;
                    n1 = 0;
                }
                else
                {
                    status = Enum_FBDSelectStatus.CROSS;
                    n1 = _owner.ID - owner.ID;
                    n0 = 0;
                }
            }
            // A rectangle that ends at 1x1 goes back to SINGLE through SelectClick, which also
            // snaps it onto any block there.
            if (status == Enum_FBDSelectStatus.MULTIPLE && w <= 1 && h <= 1)
            {
                SelectClick(owner, x, y);
                return;
            }
            if (Changed != null)
                Changed(this, new EventArgs());
            if (view != null)
                view.Update();
        }
        #endregion
        #region OPERATION
        /// <summary>
        /// Draws a wire upward from a SINGLE cell. It throws FBDException in column 0, in row 0, or
        /// when an H_RECT block is selected. If the cell holds no unit and no vertical line touches
        /// it from above or at it, a horizontal segment is laid first. Then the vertical segment is
        /// added from the row above, and the cursor follows.
        /// </summary>
        public void LineUp()
        {
            if (Status != Enum_FBDSelectStatus.SINGLE)
                return;
            if (x == 0)
                throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineAtFirstColumn);
            if (y == 0)
                throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineAtFirstRow);
            if (SelectedItem is FBDUnitModel && (SelectedItem as FBDUnitModel).Type.Shape == Enum_FBDUnitShape.H_RECT)
                throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineInRect);
            FBDUnitModel fm = owner.GetChild(x, y);
            FBDUnitModel tm = owner.GetVLine(x, y - 1);
            FBDUnitModel vm = owner.GetVLine(x, y);
            if (fm == null && tm == null && vm == null)
                _AddH();
            _AddVUp();
            MoveUp();
        }
        /// <summary>
        /// Draws a wire downward. The start cell moves to a V_RECT's right column one row below its
        /// top, or to the right column at an IO pin's row. It then walks past stacked vertical
        /// lines to the first free row: a line at Y=2 with Height 3 puts the start at row 5.
        /// </summary>
        public void LineDown()
        {
            if (Status != Enum_FBDSelectStatus.SINGLE)
                return;
            if (x == 0)
                throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineAtFirstColumn);
            if (SelectedItem is FBDUnitModel && (SelectedItem as FBDUnitModel).Type.Shape == Enum_FBDUnitShape.H_RECT)
                throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineInRect);
            int tx = x, ty = y;
            FBDUnitModel fm = owner.GetChild(x, y);
            FBDValueModel vv = null;
            if (fm != null && fm.Type?.Shape == Enum_FBDUnitShape.V_RECT)
            {
                tx = fm.X + fm.Width - 1;
                ty = fm.Y + 1;
            }
            else if ((vv = fm?.Children?.FirstOrDefault(v => v.Format.IO == Enum_FBDValueIO.IO)) != null)
            {
                tx = fm.X + fm.Width - 1;
                ty = fm.Y + vv.Y;
            }
            fm = owner.GetChild(tx, ty);
            FBDUnitModel tm = owner.GetVLine(tx, ty - 1);
            FBDUnitModel vm = owner.GetVLine(tx, ty);
            while (vm != null)
            {
                ty = vm.Y + vm.Height;
                fm = owner.GetChild(tx, ty);
                tm = owner.GetVLine(tx, ty - 1);
                vm = owner.GetVLine(tx, ty);
            }
            if (fm == null && tm == null && vm == null)
                _AddH();
            // If the start row is at or below the selection's bottom, a one-row segment is added
            // and the cell below is selected. Otherwise the segment reaches row y+h and MoveDown
            // follows it.
            if (ty + 1 >= y + h)
            {
                _AddVDown(tx, ty, 1);
                ty++;
                SelectClick(owner, tx, ty);
            }
            else
            {
                _AddVDown(tx, ty, y + h - ty);
                // This simplifies to y+h, the row where the new segment ends.
                ty = ty + y + h - ty;
                MoveDown();
            }
            // If the cursor landed on a block's right column and that block has an IO pin lower
            // than the wire's end, the wire is extended to the pin row. The two additions are then
            // passed to Parent.BackGroup with a count of 2.
            if (SelectedItem is FBDUnitModel)
            {
                fm = SelectedItem as FBDUnitModel; 
                vv = fm.Children.FirstOrDefault(v => v.Format.IO == Enum_FBDValueIO.IO);
                if ( x == fm.X + fm.Width - 1 && vv != null && fm.Y + vv.Y > ty )
                {
                    _AddVDown(tx, ty, fm.Y + vv.Y - ty );
                    Parent.BackGroup(2);
                }
            }
        }
        /// <summary>
        /// Lays a horizontal segment at the cursor and steps left. Column 0 is rejected with the
        /// same exception as for vertical lines.
        /// </summary>
        public void LineLeft()
        {
            if (Status != Enum_FBDSelectStatus.SINGLE)
                return;
            if (x == 0)
                throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineAtFirstColumn);
            _AddH();
            MoveLeft();
        }
        /// <summary>
        /// Lays a horizontal segment at the cursor and steps right. Column 0 is rejected as in
        /// LineLeft.
        /// </summary>
        public void LineRight()
        {
            if (Status != Enum_FBDSelectStatus.SINGLE)
                return;
            if (x == 0)
                throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineAtFirstColumn);
            _AddH();
            MoveRight(); 
        }
        #endregion

        //-----AVL线增删改-----
        protected void _AddH()
        {
            // How the horizontal segment is made depends on the selection. A pin adds one only if
            // it CanRoute. A NORMAL_RECT adds one at the cursor. An H_RECT or V_RECT first inserts
            // a column at x and wires the free cells left of its pins. An empty cell is allowed
            // only beside nothing, a NORMAL_RECT, or a V_RECT whose second row is this row. Every
            // other case throws FBDException.
            if (SelectedItem is FBDValueModel)
            {
                if ((SelectedItem as FBDValueModel).CanRoute())
                    parent.AddH(owner, x, y);
            }
            else if (SelectedItem is FBDUnitModel)
            {
                FBDUnitModel tm = (FBDUnitModel)SelectedItem;
                if (tm.Type.Shape == Enum_FBDUnitShape.NORMAL_RECT)
                {
                    parent.AddH(owner, x, y);
                }
                else if (tm.Type.Shape == Enum_FBDUnitShape.H_RECT)
                {
                    // cs counts the operations just performed, starting at 1 for InsertC. When
                    // pins add further segments, all of them are grouped through BackGroup(cs).
                    int cs = 1;
                    parent.InsertC(owner, x, 1);
                    foreach (FBDValueModel v in tm.Children)
                    {
                        // Input pins are wired only on base block types, and IO and output pins
                        // never are; a pin whose left cell is occupied is also skipped.
                        if (v.Format.IO == Enum_FBDValueIO.INPUT && tm.Type.IsBase() == false)
                            continue;
                        if (v.Format.IO == Enum_FBDValueIO.IO || v.Format.IO == Enum_FBDValueIO.OUTPUT)
                            continue;
                        int znx = tm.X - 1, zny = tm.Y + v.Y;
                        if (owner.GetChild(znx, zny) != null)
                            continue;
                        ++cs;
                        parent.AddH(owner, znx, zny);
                    }
                    if (cs > 1)
                        parent.BackGroup(cs);
                }
                else if (tm.Type.Shape == Enum_FBDUnitShape.V_RECT)
                {
                    parent.InsertC(owner, x, 1);
                    // A V_RECT gets one segment in the cell left of its second row, and that
                    // segment is grouped with the column insert.
                    int znx = tm.X - 1, zny = tm.Y + 1;
                    if (owner.GetChild(znx, zny) == null)
                    {
                        parent.AddH(owner, znx, zny);
                        parent.BackGroup(2);
                    }
                }
                else
                    throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineWithKnockedUnit);
            }
            else
            {
                // For an empty cell the unit to the left decides whether a segment may start here.
                FBDUnitModel om = owner.GetChild(x - 1, y);
                if (om == null)
                    parent.AddH(owner, x, y);
                else if (om.Type.Shape == Enum_FBDUnitShape.V_RECT && om.Y + 1 == y)
                    parent.AddH(owner, x, y);
                else if (om.Type.Shape == Enum_FBDUnitShape.NORMAL_RECT)
                    parent.AddH(owner, x, y);
                else
                {
                    throw new FBDException(Properties.Resources.FBDException_CannotPutVerticalLineWithKnockedUnit);
                }
            }
        }
        /// <summary>
        /// Places the vertical segment one row above the cursor, so it joins row y-1 to row y.
        /// </summary>
        protected void _AddVUp()
        {
            parent.AddV(owner, x, y - 1);
        }
        protected void _AddVDown()
        {
            parent.AddV(owner, x, y);
        }
        /// <summary>
        /// Builds a VLINE unit _h rows tall at (_x,_y) and adds it to the owner network in a single
        /// AddU call.
        /// </summary>
        protected void _AddVDown(int _x,int _y,int _h)
        {
            FBDUnitModel um = FBDUnitModel.Create(owner, FBDUnitType.VLINE, _x, _y);
            um.Height = _h;
            parent.AddU(owner, _x, _y, um);
        }

        //-----通知实现-----
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name when anyone is subscribed.
        /// </summary>
        protected void IvProp(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
