/*
 * Models one unit placed on a function block diagram grid. The unit holds its top-left cell, size
 * and type, a ladder model (core) kept on the same coordinates, and child value labels. The static
 * Create picks a subclass by type code and then by shape, and both static Load overloads call
 * Create before the instance Load fills in the rest. Row and column helpers let the network
 * stretch or shift units, and subclasses choose which of them apply. Each Save and Load pair must
 * read in the order the other writes; Save(header) must also run before SaveEx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.IO;
using System.ComponentModel;
using SolmeLin.Utility;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Files;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    //结点-关系模型
    public class FBDUnitModel : IFBDUnitModel, IDisposable, INotifyPropertyChanged, IComparable<FBDUnitModel>
    {
        #region 元素

        //指针域
        //上级父指针
        protected FBDNetworkModel parent;

        //数据域
        //x,y为该元件的左上角定位坐标
        //width,height为该元件实体范围-图形+标签+外部标签
        //解释时的刷新时间
        protected int x, y, width, height;
        protected FBDUnitType type;
        /// <summary>
        /// Zero is the unstamped value set by the constructor, and GetTime never hands it out.
        /// </summary>
        protected int time;

        //编辑器信息域
        protected uint[] masks;

        #endregion

        #region 继承自LadderModel

        //单个元件的梯形图模型类-通过Nodes可方便管理模型中所有梯形图控件
        protected LadderUnitModel core;

        #endregion

        #region 生成信息域

        //前后两个逻辑运算结点，用于生成，分别对应标签io区表示对内部和外部的连接点
        protected FBDLogicalGraphVertex lgv0;
        protected FBDLogicalGraphVertex lgv1;

        #endregion

        #region 视图域

        protected FBDViewColumnCore column;

        //单文档视图模型
        protected FBDUnitViewModel view;

        //回退文件头
        protected FBDUnitHeader lastheader;

        //是否正在移动
        protected bool ismoving;

        //移动前的父亲结点
        protected FBDNetworkModel lastparent;

        #endregion

        #region 静态成员

        /// <summary>
        /// One counter shared by all units, starting at 1.
        /// </summary>
        private static int timenow = 1;

        public static int GetTime()
        {
            // Skips 0 once the counter wraps around through the negative range, so a stamp never
            // looks unstamped.
            while (timenow == 0)
                timenow++;
            return timenow++;
        }

        #endregion

        public FBDUnitModel(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y)
        {
            parent = _parent;
            type = _type;
            x = _x;
            y = _y;
            width = _type.DefaultWidth;
            height = _type.DefaultHeight;
            time = 0;
            masks = null;
            // A type with no PT still gets an LD core, so a core is built for every unit;
            // assigning through Core runs _SetCore, which links the core back to this unit.
            if (type.PT != LadderUnitModel.Types.NULL)
                Core = LadderUnitModel.Create(parent?.Core, type.PT);
            else
                Core = LadderUnitModel.Create(parent?.Core, LadderUnitModel.Types.LD);
            Core.X = x; Core.Y = y;
        }

        public virtual void Dispose()
        {
            // Disposes only the core; children and the view are left as they are.
            core?.Dispose();
            parent = null;
            type = null;
            core = null;
        }

        public static FBDUnitModel Create(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y)
        {
            // CALL and CALLM are chosen by type code first and start with an empty function name;
            // other types are chosen by shape, and null is returned when neither switch matches,
            // including when _type is null.
            switch(_type?.E)
            {
                case Enum_FBDUnitType.CALL: return new FBDCALLModel(_parent, _type, _x, _y, string.Empty);
                case Enum_FBDUnitType.CALLM: return new FBDCALLMModel(_parent, _type, _x, _y, string.Empty);
            }
            switch(_type?.Shape)
            {
                case Enum_FBDUnitShape.HLINE: return new FBDHLineModel(_parent, _x, _y);
                case Enum_FBDUnitShape.VLINE: return new FBDVLineModel(_parent, _x, _y);
                case Enum_FBDUnitShape.RECT2IO: return new FBDInputModel(_parent, _type, _x, _y);
                case Enum_FBDUnitShape.RECT: return new FBDRectModel(_parent, _type, _x, _y);
            }
            return null;
        }

        public static FBDUnitModel Load(FBDNetworkModel _parent, FBDUnitHeader _header)
        {
            // The header supplies position and type code; size, labels and core come from the
            // instance Load(header).
            int _x = _header.wX;
            int _y = _header.wY;
            FBDUnitType _type = FBDUnitType.GetType((Enum_FBDUnitType)_header.wUnitType);
            FBDUnitModel ret = Create(_parent, _type, _x, _y);
            ret.Load(_header);
            return ret;
        }

        public static FBDUnitModel Load(FBDNetworkModel _parent, BinaryReader br)
        {
            // The stream starts with type code, x and y, matching the first three writes of
            // Save(BinaryWriter); the instance Load(br) reads what follows.
            int _eType = br.ReadInt32();
            int _x = br.ReadInt32();
            int _y = br.ReadInt32();
            FBDUnitType _type = FBDUnitType.GetType((Enum_FBDUnitType)_eType);
            FBDUnitModel ret = Create(_parent, _type, _x, _y);
            ret.Load(br);
            return ret;
        }

        #region 属性管理

        public FBDNetworkModel Parent
        {
            get { return parent; }
            set { _SetParent(value); }
        }
        /// <summary>
        /// Explicit interface members expose the same fields through interface types.
        /// </summary>
        IFBDNetworkModel IFBDUnitModel.Parent { get { return parent; } }
        public int X
        {
            get { return x; }
            set
            {
                // Keeps the core on the unit's cell; Y does the same.
                x = value;
                if (Core != null)
                    Core.X = x;
                IvProp("X");
            }
        }
        public int Y
        {
            get { return y; }
            set
            {
                y = value;
                if (Core != null)
                    Core.Y = y;
                IvProp("Y");
            }
        }
        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                IvProp("Width");
            }
        }
        public int Height
        {
            get { return height; }
            set
            {
                height = value;
                IvProp("Height");
            }
        }
        public FBDUnitType Type
        {
            get { return type; }
            set
            {
                type = value;
                IvProp("Type");
            }
        }
        IFBDUnitType IFBDUnitModel.Type { get { return Type; } }
        /// <summary>
        /// A detached unit falls back to LM_NULL, EM_ONLY_EDIT and SM_NULL.
        /// </summary>
        public Enum_FBDLadderMode LadderMode { get { return parent?.LadderMode ?? Enum_FBDLadderMode.LM_NULL; } }
        public Enum_FBDEditMode EditMode { get { return parent?.EditMode ?? Enum_FBDEditMode.EM_ONLY_EDIT; } }
        public Enum_FBDShowMode ShowMode { get { return parent?.ShowMode ?? Enum_FBDShowMode.SM_NULL; } }
        /// <summary>
        /// True when the SM_COMMENT bit is set in the parent's show mode.
        /// </summary>
        public bool IsCommentMode { get { return (ShowMode & Enum_FBDShowMode.SM_COMMENT) != Enum_FBDShowMode.SM_NULL; } }
        public int Time
        {
            get { return time; }
            set { time = value; }
        }
        public uint[] Masks { get { return masks; }}
        /// <summary>
        /// Subclasses with labels override this; the base returns a new empty array on each read.
        /// </summary>
        public virtual IList<FBDValueModel> Children { get { return new FBDValueModel[0]; } }
        IEnumerable<IFBDValueModel> IFBDUnitModel.Children { get { return Children; } }

        private void _SetParent(FBDNetworkModel value)
        {
            // Labels are removed from the old network before the switch and created in the new
            // one, so each label is registered only with the current parent; the core is moved to
            // the new network's core too.
            foreach (FBDValueModel val in Children)
                parent?.RemoveLabel(val);
            parent = value;
            foreach (FBDValueModel val in Children)
                parent?.CreateLabel(val);
            if(core != null)
                core.Parent = value?.Core;
            IvProp("Parent");
        }

        #endregion

        #region 属性管理

        public LadderUnitModel Core
        {
            get { return core; }
            set { _SetCore(value); }
        }
        public FBDLogicalGraphVertex LGV0 { get { return lgv0; } set { lgv0 = value; } }
        public FBDLogicalGraphVertex LGV1 { get { return lgv1; } set { lgv1 = value; } }
        public FBDViewColumnCore Column { get { return column; } set { column = value; } }
        public FBDUnitViewModel View { get { return view; } set { _SetView(value); } }
        public FBDUnitHeader LastHeader { get { return lastheader; } }
        public bool IsMoving { get { return ismoving; } }
        public FBDNetworkModel LastParent { get { return lastparent; } }

        protected virtual void _SetCore(LadderUnitModel value)
        {
            // Children hear of the change with the old core still set and again after the new one
            // is linked, and the old core's FBDUnit back link is cleared.
            if (Children != null)
                foreach (FBDValueModel v in Children)
                    v.IvParentCoreChanging(core);
            if (core != null) core.FBDUnit = null;
            core = value;
            if (core != null) core.FBDUnit = this;
            if (core != null) { core.X = X; core.Y = Y; }
            if (Children != null)
                foreach (FBDValueModel v in Children)
                    v.IvParentCoreChanged(core);
            IvProp("Core");
        }

        protected virtual void _SetView(FBDUnitViewModel value)
        {
            // VisualRefNum counts views that show each child's store: replacing view A with B
            // leaves it unchanged, while setting null lowers it by one.
            if(view != null && Children != null)
                foreach(FBDValueModel v in Children)
                    if (v.VM?.Store != null)
                        v.VM.Store.VisualRefNum--;
            view = value;
            if (view != null && Children != null)
                foreach (FBDValueModel v in Children)
                    if (v.VM?.Store != null)
                        v.VM.Store.VisualRefNum++;
            IvProp("View");
        }

        /// <summary>
        /// Orders by network ID, then row, then column, then type code, so a sort follows reading
        /// order within each network; both units need a non-null Parent. For example, (net 1, Y 2,
        /// X 5) comes before (net 1, Y 3, X 0).
        /// </summary>
        public int CompareTo(FBDUnitModel that)
        {
            if (this.Parent.ID < that.Parent.ID)
                return -1;
            if (this.Parent.ID > that.Parent.ID)
                return 1;
            if (this.Y < that.Y)
                return -1;
            if (this.Y > that.Y)
                return 1;
            if (this.X < that.X)
                return -1;
            if (this.X > that.X)
                return 1;
            if (this.Type.E < that.Type.E)
                return -1;
            if (this.Type.E > that.Type.E)
                return 1;
            return 0;
        }

        public int CompareTo(FBDValueModel that)
        {
            int tmp;
            // A value with no parent skips the unit comparison; for a value of this unit it
            // returns 0 and the value's real cell decides.
            if(that.Parent != null)
                if ((tmp = CompareTo(that.Parent)) != 0)
                    return tmp;
            int that_x = that.GetRealX(), that_y = that.GetRealY();
            if (this.Y < that_y)
                return -1;
            if (this.Y > that_y)
                return 1;
            if (this.X < that_x)
                return -1;
            if (this.X > that_x)
                return 1;
            return 0;
        }

        #endregion

        #region 判断元件是否相交

        /// <summary>
        /// Overlap test by ranges: the half-open column ranges of r and this unit overlap, and so
        /// do their half-open row ranges.
        /// </summary>
        public bool Intersect(Int32Rect r)
        {
            // With x=2 and width=3 the unit covers columns 2 to 4, so r.X=4 with width 1 overlaps
            // but r.X=5 does not.
            return r.X < x + width && x < r.X + r.Width &&
                   r.Y < y + height && y < r.Y + r.Height;
        }

        #endregion

        #region 判断坐标是否被占用

        public bool Inside(int _x, int _y)
        {
            // Half-open: with x=2 and width=3, _x of 2, 3 or 4 is inside and 5 is not.
            return _x >= x && _x < x + width && _y >= y && _y < y + height;
        }


        #endregion

        #region 判断是否连接其他元件

        /// <summary>
        /// The base unit links to nothing; line subclasses override both tests.
        /// </summary>
        public virtual bool IsLinkLeft(int x, int y)
        {
            return false;
        }
        public virtual bool IsLinkRight(int x, int y)
        {
            return false;
        }
        
        #endregion

        #region 获取指定坐标的有值对象

        public virtual FBDValueModel GetPosValue(int _x, int _y)
        {
            return null;
        }
        #endregion

        #region 获取指定坐标左边或右边的输入点IO

        public virtual FBDValueModel GetLinkLeft(int _x, int _y)
        {
            // Only the column just left of the unit is checked; the first input child whose row
            // y+v.Y equals _y is returned.
            if (_x != x - 1) return null;
            foreach (FBDValueModel v in Children) 
            {
                if (v == null || v.Format?.IsInput() != true) continue;
                if (Type != null && Type.Shape == Enum_FBDUnitShape.RECT2IO && (v == null || v.Format?.IsEn() != true)) continue; //过滤输入限位点
                if (_y == y + v.Y)
                    return v;
            }
            return null;
        }

        public virtual FBDValueModel GetLinkRight(int _x, int _y)
        {
            // Mirrors GetLinkLeft on the column just past the right edge, x+width, and returns
            // output children.
            if (_x != x + width) return null;
            foreach (FBDValueModel v in Children)
            {
                if (v == null || v.Format?.IsOutput() != true) continue;
                if (Type != null && Type.Shape == Enum_FBDUnitShape.RECT2IO && (v == null || v.Format?.IsEn() != true)) continue; //过滤输入限位点
                if (_y == y + v.Y)
                    return v;
            }
            return null;
        }

        #endregion

        #region 移动

        public void MoveBegin()
        {
            // Keeping the old parent lets RemoveRowY and RemoveColumnX still query a grid through
            // parent ?? lastparent while the unit is detached during a move.
            ismoving = true;
            lastparent = parent;
        }

        public void MoveEnd()
        {
            ismoving = false;
            lastparent = null;
        }

        /// <summary>
        /// 向上插入行
        /// </summary>
        public virtual bool InsertRow(int sy, int h)
        {
            // The base unit neither grows nor shrinks with rows; FBDVLineModel overrides InsertRow
            // and RemoveRow.
            return false;
        }

        public virtual bool InsertRowY(int sy, int h)
        {
            // Shifts the whole unit down by h rows.
            Y += h;
            return true;
        }

        /// <summary>
        /// 向上删除行
        /// </summary>
        public virtual bool RemoveRow(int sy, int h)
        {
            return false;
        }

        /// <summary>
        /// 向上删除第N行
        /// </summary>
        public virtual bool RemoveRowY(int sy, int h)
        {
            // A move above row 0 is refused. Otherwise every cell of the rectangle the unit would
            // cover after moving up h rows is scanned, and any child GetChild finds there blocks
            // the move; for Y=5, Height=2 and h=1 rows 4 and 5 are scanned.
            if (Y < h) return false;
            for (int y = Y - h; y < Y + Height - h; ++y)
                for (int x = X; x < X + Width; ++x)
                    if ((parent ?? lastparent)?.GetChild(x, y) != null)
                        return false;
            Y -= h;
            return true;
        }

        /// <summary>
        /// 向左插入列
        /// </summary>
        public virtual bool InsertColumn(int sx, int w)
        {
            // The base unit does not widen; FBDHLineModel overrides this and RemoveColumn.
            return false;
        }

        public virtual bool InsertColumnX(int sx, int w)
        {
            // Shifts the whole unit right by w columns.
            X += w;
            return true;
        }

        /// <summary>
        /// 向左删除列
        /// </summary>
        public virtual bool RemoveColumn(int sx, int w)
        {
            return false;
        }

        public virtual bool RemoveColumnX(int sx, int w)
        {
            // Works like RemoveRowY across columns: for X=4, Width=3 and w=2, columns 2 to 4 of
            // rows Y to Y+Height-1 must be empty.
            if (X < w) return false;
            for (int x = X - w; x < X + Width - w; ++x)
                for (int y = Y; y < Y + Height; ++y)
                    if ((parent ?? lastparent)?.GetChild(x, y) != null)
                        return false;
            X -= w;
            return true;
        }

        #endregion

        #region 寄存器分配表使用的掩码

        public void MaskCreate(int count, bool isset)
        {
            // Rounds up to whole 32-bit words: a count of 33 gives 2 words and 32 gives 1. When
            // isset is true, bits past count in the last word are set too.
            int n = (count - 1) / 32 + 1;
            masks = new uint[n];
            for (int i = 0; i < n; ++i)
                masks[i] = isset ? uint.MaxValue : 0u;
        }

        public void MaskDelete()
        {
            masks = null;
        }

        /// <summary>
        /// Sets bits start to start+count-1 across the word array.
        /// </summary>
        public void MaskSet(int start, int count)
        {
            if (masks == null || count == 0) return;
            // Word index is position >> 5 and bit index is position & 31. For start=30 and count=5
            // this gives words 0 and 1 and offsets 30 and 2, so bits 30 and 31 of word 0 and bits
            // 0 to 2 of word 1 are set.
            int sBlock = start >> 5; //first how many uint
            int eBlock = (start + count - 1) >> 5; //last ...
            int sOffset = start & 31; //[sOffset, 32) * sBlock
            int eOffset = (start + count - 1) & 31; //[0, eOffset] * eBlock
            // A negative start is clamped to bit 0 of word 0, and a range past the end is cut at
            // the last bit of the last word.
            if (sBlock < 0)
            {
                sBlock = 0;
                sOffset = 0;
            }
            if (eBlock >= masks.Length)
            {
                eBlock = masks.Length - 1;
                eOffset = 31;
            }
            if (sBlock == eBlock)
                masks[sBlock] |= (uint.MaxValue << sOffset) & (uint.MaxValue >> (31 - eOffset));
            else
            {
                masks[sBlock] |= uint.MaxValue << sOffset;
                masks[eBlock] |= uint.MaxValue >> (31 - eOffset);
                for (int i = sBlock + 1; i < eBlock; ++i)
                    masks[i] = uint.MaxValue;
            }
        }

        /// <summary>
        /// Clears the same range MaskSet would set for the same arguments, using the same clamping.
        /// </summary>
        public void MaskReset(int start, int count)
        {
            if (masks == null || count == 0) return;
            int sBlock = start >> 5; //first how many uint
            int eBlock = (start + count - 1) >> 5; //last ...
            int sOffset = start & 31; //[sOffset, 32) * sBlock
            int eOffset = (start + count - 1) & 31; //[0, eOffset] * eBlock
            if (sBlock < 0)
            {
                sBlock = 0;
                sOffset = 0;
            }
            if (eBlock >= masks.Length)
            {
                eBlock = masks.Length - 1;
                eOffset = 31;
            }
            if (sBlock == eBlock)
                masks[sBlock] &= ~((uint.MaxValue << sOffset) & (uint.MaxValue >> (31 - eOffset)));
            else
            {
                masks[sBlock] &= ~(uint.MaxValue << sOffset);
                masks[eBlock] &= ~(uint.MaxValue >> (31 - eOffset));
                for (int i = sBlock + 1; i < eBlock; ++i)
                    masks[i] = 0u;
            }
        }

        /// <summary>
        /// 掩码中某个值是否为TRUE
        /// </summary>
        public bool MaskGet(int index)
        {
            if (masks == null) return false;
            // Index 37 reads bit 5 of word 1; an index outside the array reads as false.
            int idx = index >> 5;
            int ofs = index & 31;
            if (idx < 0 || idx >= masks.Length) return false;
            return ((masks[idx] >> ofs) & 1u) == 1u;
        }

        #endregion

        #region 文件读取(Unsafe)写入

        public virtual void Save(BinaryWriter bw)
        {
            // done makes sure a CALL core is written only once, ahead of the labels, not again at
            // the end.
            bool done = false;
            // Layout: type code, X, Y, Width, Height and child count; then, for CALLM, a
            // length-prefixed function name; a CALL core; each label's row and length-prefixed
            // text; and last a special core not already written.
            bw.Write((int)Type.E);
            bw.Write(X);
            bw.Write(Y);
            bw.Write(Width);
            bw.Write(Height);
            bw.Write(Children.Count());
            if(this is FBDCALLMModel)
            {
                FBDCALLMModel call = (FBDCALLMModel)this;
                bw.Write(ValueConverter.GetLength(call.FuncName));
                bw.Write(ValueConverter.GetBytes(call.FuncName, false));
            }
            if (this is FBDCALLModel && !done)
            {
                core.Save(bw);
                done = true;
            }
            // Non-base types write every child in list order, while base types write outputs and
            // then inputs, leaving out children that are neither; Load(br) reads back in the same
            // way.
            if (!Type.IsBase())
                foreach (FBDValueModel v in Children)
                {
                    bw.Write(v.Y);
                    bw.Write(ValueConverter.GetLength(v.Text));
                    bw.Write(ValueConverter.GetBytes(v.Text, false));
                }
            else
            {
                foreach (FBDValueModel v in Children)
                {
                    if(v.Format.IsOutput())
                    {
                        bw.Write(v.Y);
                        bw.Write(ValueConverter.GetLength(v.Text));
                        bw.Write(ValueConverter.GetBytes(v.Text, false));
                    }
                }
                foreach (FBDValueModel v in Children)
                {
                    if (v.Format.IsInput())
                    {
                        bw.Write(v.Y);
                        bw.Write(ValueConverter.GetLength(v.Text));
                        bw.Write(ValueConverter.GetBytes(v.Text, false));
                    }
                }
            }
            if (!done)
            {
                if (core?.IsSpecial() == true)
                    core.Save(bw);
            }
        }

        public virtual void Load(BinaryReader br)
        {
            // Type code, X and Y have already been read by the static Load.
            Width = br.ReadInt32();
            Height = br.ReadInt32();
            bool done = false;
            int n = br.ReadInt32();
            if(this is FBDCALLMModel)
            {
                int len = br.ReadInt32();
                byte[] chs = br.ReadBytes(len);
                // _SetFuncName does nothing in the base class, so the name is kept only by a
                // subclass that overrides it.
                _SetFuncName(ValueConverter.ParseToString(chs, false));
            }
            if (this is FBDCALLModel && !done)
            {
                // The CALL core is rebuilt from the stream, and _SetCore links it back and places
                // it on the unit's cell.
                core?.Dispose();
                core = LadderUnitModel.Create(parent?.Core, br);
                _SetCore(core);
                done = true;
            }
            // Adds new values until the child count matches the stream. For base types each new
            // one becomes a logic input whose index is its ID minus one, so the row and text reads
            // below have a target.
            while (Children.Count() < n)
            {
                FBDValueModel v = new FBDValueModel(this, Children.Count(), 0, 0);
                if (Type.IsBase())
                {
                    v.Format = new FBDValueFormat(Type, v.ID, string.Empty, Enum_FBDValueIO.IO_INPUT, v.ID - 1, false, -1, true, v.X, v.Y);
                    v.VF = FBDValueModel.LogicInput;
                }
                Children.Add(v);
            }
            if (!Type.IsBase())
                foreach (FBDValueModel v in Children)
                {
                    v.Y = br.ReadInt32();
                    int len = br.ReadInt32();
                    byte[] chs = br.ReadBytes(len);
                    v.Text = ValueConverter.ParseToString(chs, false);
                }
            else
            {
                foreach (FBDValueModel v in Children)
                {
                    if (v.Format.IsOutput())
                    {
                        v.Y = br.ReadInt32();
                        int len = br.ReadInt32();
                        byte[] chs = br.ReadBytes(len);
                        v.Text = ValueConverter.ParseToString(chs, false);
                    }
                }
                foreach (FBDValueModel v in Children)
                {
                    if (v.Format.IsInput())
                    {
                        v.Y = br.ReadInt32();
                        int len = br.ReadInt32();
                        byte[] chs = br.ReadBytes(len);
                        v.Text = ValueConverter.ParseToString(chs, false);
                    }
                }
            }
            if (!done)
            {
                // _SetCore runs before the old special core is disposed, so children get the
                // changing notice while it still exists.
                if (core?.IsSpecial() == true)
                {
                    LadderUnitModel oldcore = core;
                    _SetCore(LadderUnitModel.Create(parent?.Core, br));
                    oldcore.Dispose();
                    done = true;
                }
            }

        }

        public virtual void Save(FBDUnitHeader header)
        {
            // Kept for SaveEx, which adds the core's own header afterwards.
            lastheader = header;
            // The casts keep only the low bits, so X and Y are stored modulo 65536 and size and
            // child count modulo 256.
            header.wX = (ushort)X;
            header.wY = (ushort)Y;
            header.bWidth = (byte)Width;
            header.bHeight = (byte)Height;
            header.wUnitType = (ushort)Type.E;
            header.bChildrenCount = (byte)Children.Count();
            if (!Type.IsBase())
            {
                // lpArgs holds a string handle for each non-EN child first, then every child's row
                // packed four to a slot. With 3 non-EN children out of 5, child 4 goes in byte 0
                // of lpArgs[4]. A CALL core stores no strings, so its rows start at slot 0.
                int countEnIn = Children.Count(v => v.Format.IsEn() == false);
                int offEnIn = 0;
                if (core is CALLModel) countEnIn = 0; //对于CALL元件，EN端已经连接了。不需要设置这个了

                for (int i = 0; i < Children.Count(); ++i)
                {
                    FBDValueModel v = Children[i];
                    if (!v.Format.IsEn() && !(core is CALLModel))//EN结点不需要设置变量
                        FileFormat.AllocHeaderString(header, offEnIn++, v.Text);
                    int offIn = countEnIn + (i >> 2);
                    int remIn = i & 3;
                    // Clears the target byte before OR-ing the row in, so an old value cannot leak
                    // through.
                    header.lpArgs[offIn] &= ~(0xFF << (remIn << 3));
                    header.lpArgs[offIn] |= (byte)v.Y << (remIn << 3);
                }
            }
            else
            {
                int count = 0;
                foreach (FBDValueModel v in Children)
                {
                    if (v.Format.IsOutput())
                    {
                        // The slot is taken from the count before the increment and the byte from
                        // the count after it: the first label goes to slot 0 byte 1 and the fourth
                        // to slot 0 byte 0. Load(header) uses the same arithmetic, so the two
                        // agree.
                        int offIn = count >> 2;
                        int remIn = (++count) & 3;
                        header.lpArgs[offIn] &= ~(0xFF << (remIn << 3));
                        header.lpArgs[offIn] |= (byte)v.Y << (remIn << 3);
                    }
                }
                foreach (FBDValueModel v in Children)
                {
                    if (v.Format.IsInput())
                    {
                        int offIn = count >> 2;
                        int remIn = (++count) & 3;
                        header.lpArgs[offIn] &= ~(0xFF << (remIn << 3));
                        header.lpArgs[offIn] |= (byte)v.Y << (remIn << 3);
                    }
                }
            }
        }

        public virtual void Load(FBDUnitHeader header)
        {
            Width = header.bWidth;
            Height = header.bHeight;
            if (core?.IsSpecial() == true)
            {
                // The last lpArgs slot holds the handle of the core's ladder header, the one
                // GetHeaderSize reserves and SaveEx fills in.
                int off = (header.HeaderSize - 12) / 4 - 1;
                LadderUnitHeader lh = (LadderUnitHeader)FileFormat.GetHeader(header.lpArgs[off], FileHeaderTypes.FHT_LADDER);
                if (Children != null)
                    foreach (FBDValueModel v in Children)
                        v.IvParentCoreChanging(core);
                core.Load(lh);
                // The unit's cell is put back on the core after it loads its header.
                core.X = x; core.Y = y;
                if (Children != null)
                    foreach (FBDValueModel v in Children)
                        v.IvParentCoreChanged(core);
                if(this is FBDCALLModel)
                    _SetCore(core);
            }
            if (!Type.IsBase())
            {
                int countEnIn = Children.Count(v => v.Format.IsEn() == false);
                int offEnIn = 0;
                if (core is CALLModel) countEnIn = 0;
                for (int i = 0; i < Children.Count(); ++i)
                {
                    FBDValueModel v = Children[i];
                    int offIn = countEnIn + (i >> 2);
                    int remIn = i & 3;
                    if(!v.Format.IsEn() && !(core is CALLModel))
                        v.Text = FileFormat.GetString(header.lpArgs[offEnIn++]);
                    v.Y = (header.lpArgs[offIn] >> (remIn << 3)) & 0xFF;
                }
            }
            else
            {
                int count = 0;
                // Pads the children so there is a value for each count stored in the header, just
                // as Load(BinaryReader) does.
                while (Children.Count() < header.bChildrenCount)
                {
                    FBDValueModel v = new FBDValueModel(this, Children.Count(), 0, 0);
                    if (Type.IsBase())
                    {
                        v.Format = new FBDValueFormat(Type, v.ID, string.Empty, Enum_FBDValueIO.IO_INPUT, v.ID - 1, false, -1, true, v.X, v.Y);
                        v.VF = FBDValueModel.LogicInput;
                    }
                    Children.Add(v);
                }
                foreach (FBDValueModel v in Children)
                {
                    if (v.Format.IsOutput())
                    {
                        int offIn = count >> 2;
                        int remIn = (++count) & 3;
                        v.Y = (header.lpArgs[offIn] >> (remIn << 3)) & 0xFF;
                    }
                }
                foreach (FBDValueModel v in Children)
                {
                    if (v.Format.IsInput())
                    {
                        int offIn = count >> 2;
                        int remIn = (++count) & 3;
                        v.Y = (header.lpArgs[offIn] >> (remIn << 3)) & 0xFF;
                    }
                }
            }
        }

        public virtual void SaveEx()
        {
            // Runs once per Save(header), because lastheader is cleared here.
            if (lastheader == null) return;
            FBDUnitHeader _header = lastheader;
            lastheader = null;
            if (core?.IsSpecial() == true)
            {
                //设置分支额外的LadderUnit
                int size = 6 + core.Children.Count() * 4;
                if (!(core is CALLModel || core is HSCSModel))
                    size += 4;
                int off = (GetHeaderSize() - 12) / 4 - 1;
                LocatedFileHeader lf = FileFormat.AllocHeader(FileHeaderTypes.FHT_LADDER, size);
                LadderUnitHeader lh = (LadderUnitHeader)lf.Header;
                core.Save(lh);
                _header.lpArgs[off] = lf.LPHeader;
            }
        }


        public virtual int GetHeaderSize()
        {
            // A fixed 12 bytes, plus one 4-byte string slot per non-EN child for non-base types,
            // plus packed row slots, plus one slot for a special core. For 3 children with 2
            // non-EN and a special core: 12+8+4+4 = 28 bytes, and the core handle sits in slot
            // (28-12)/4-1 = 3.
            int size = 12;
            int countAll = Children.Count();
            int countEnIn = Children.Count(v => v.Format.IsEn() == false);
            if (core is CALLModel) countEnIn = 0;
            if (!Type.IsBase())
            {
                size += countEnIn * 4; //每个除EN的计算输入占一个uint
            }
            if (countAll > 0)
                size += ((countAll - 1) / 4 + 1) * 4; //header里最后的uint信息块，标签对应元件
            if (core?.IsSpecial() == true)
                size += 4; //如果是分支类，还要多一个uint，存储核心的头部ID

            return size;
        }

        protected virtual void _SetFuncName(string value)
        {
        }
        #endregion

        #region 用于显示参数信息

        public virtual string ToArgString(string arg)
        {
            return string.Format("FBDUnit:{0}", arg);
        }
        #endregion

        #region 事件

        #region 属性改变事件

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void IvProp(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion

        #region 冒泡事件
        public event FBDUnitEventHandler Post;

        /// <summary>
        /// Raises this unit's Post event and then passes the same args to the parent network's
        /// IvPost.
        /// </summary>
        public void IvPost(FBDUnitEventArgs.Types _type)
        {
            FBDUnitEventArgs args = new FBDUnitEventArgs(this, _type);
            Post?.Invoke(this, args);
            Parent?.IvPost(args);
        }
        #endregion

        #endregion
    }
}
