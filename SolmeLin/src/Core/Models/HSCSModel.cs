/*
 * Models a high-speed counter table unit in a ladder network. Each row pairs a target value with
 * either an interrupt routine name or a "#(SET x)"/"#(RST x)" coil action. HSCSModel owns the rows
 * (HSCSItem), and each routine row owns one HSCSArg per argument of its routine, mapped by
 * position. A row finds its routine by name through its unit's parent chain and follows that
 * routine's argument events to keep the mappings aligned. Both file formats load mappings by
 * position before any routine is found, so setting Parent afterwards relinks rows by name and
 * keeps those mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolmeLin.Core;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Collections.Specialized;
using SolmeLin.Utility;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Beyond the base unit, the state is the invoke mode, the counter mode, the cycle value and
    /// the row table, and every constructor and Load creates or replaces the cycle and row fields.
    /// </summary>
    public class HSCSModel : LadderUnitModel
    {
        /// <summary>
        /// HSC 调用方式
        /// </summary>
        public enum InvokeModes : byte
        {
            /// <summary>
            /// Both Save overloads write these values as one byte and both Loads cast the byte
            /// straight back, so the numbers are part of the file layout and must not be
            /// renumbered.
            /// </summary>
            Single = 0,
            Cycle,
        }

        /// <summary>
        /// 计数器方式
        /// </summary>
        public enum CounterModes : byte
        {
            /// <summary>
            /// 绝对
            /// </summary>
            Absolute = 0,
            /// <summary>
            /// 相对
            /// </summary>
            Relative,
        }

        /// <summary>
        /// 圈数数值格式
        /// </summary>
        public static readonly ValueFormat CycleFormat = new ValueFormat("C", ValueModel.Types.WORD, true, true, 0,
            new Regex[]
            {
                ValueModel.VerifyWordRegex3,
            },
            null,
            "圈数",
            "Cycle Number",
            null);

        #region 构造函数

        /// <summary>
        /// Builds an empty HSCS table with cycle register D0 and the three default instruction
        /// arguments.
        /// </summary>
        public HSCSModel(LadderNetworkModel _parent) : base(_parent, Types.HSCS)
        {
            cycle = new ValueModel(null, CycleFormat);
            items = new List<HSCSItem>();
            cycle.Text = "D0";
            InstArgs = new string[]
            {
                "CV235", //字读写元件地址，高速计数器当前值
                "K2147483648", //双字常数（或软元件地址）目标值
                "K0", //位软元件地址，中断程序指针
            };
        }



        /// <summary>
        /// Lets subclasses pick the type. EHSCS gets only two instruction arguments, without the
        /// target value, and every other type gets the same three as the public constructor.
        /// </summary>
        protected HSCSModel(LadderNetworkModel _parent, Types _type) : base(_parent, _type)
        {
            cycle = new ValueModel(null, CycleFormat);
            items = new List<HSCSItem>();
            cycle.Text = "D0";
            if (_type == Types.EHSCS)
            {
                InstArgs = new string[]
                {
                    "CV235", //字读写元件地址，高速计数器当前值
                    "K0", //位软元件地址，中断程序指针
                };
            }
            else
            {
                InstArgs = new string[]
                {
                    "CV235", //字读写元件地址，高速计数器当前值
                    "K2147483648", //双字常数（或软元件地址）目标值
                    "K0", //位软元件地址，中断程序指针
                };
            }
        }

        /// <summary>
        /// The cycle value gets no text here, unlike in the other constructors, and the table
        /// starts empty.
        /// </summary>
        public HSCSModel(LadderNetworkModel _parent, XElement xele) : base(_parent, xele)
        {
            cycle = new ValueModel(null, CycleFormat);
            items = new List<HSCSItem>();
        }

        /// <summary>
        /// Neither field is set here. Load(LadderUnitHeader) creates cycle and items itself, so
        /// they exist whenever that overload has run.
        /// </summary>
        public HSCSModel(LadderNetworkModel _parent, LadderUnitHeader header) : base(_parent, header)
        {

        }

        /// <summary>
        /// As with the header constructor, Load(BinaryReader, int) creates cycle and items itself.
        /// </summary>
        public HSCSModel(LadderNetworkModel _parent, BinaryReader reader, int attr_len, String type) : base(_parent, reader, attr_len, type)
        {

        }

        #endregion

        /// <summary>
        /// A second call returns early. After the first call Items is null, so Count, Save and
        /// Clone must not be used on a disposed unit.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposed)
                return;
            base.Dispose();
            foreach (var i in items)
                if (i != null)
                    i.Dispose();
            items = null;
        }

        /// <summary>
        /// This unit reports itself as a table unit unconditionally.
        /// </summary>
        public override bool IsPLSTable
        {
            get { return true; }
        }

        /// <summary>
        /// Placed in a network, each row finds its routine again by name among the diagrams of
        /// the project, as CALLModel does; ProjectModel.Relink does this once every diagram is
        /// loaded. Mappings are kept by position.
        /// </summary>
        public override LadderNetworkModel Parent
        {
            get { return base.Parent; }
            set
            {
                base.Parent = value;
                // Items is null after Dispose, and in the header and reader constructors until a
                // Load has run. Relinking is skipped then, and also when the unit is removed from
                // its network.
                if (value == null || items == null) return;
                // If a row had no routine and its name still matches none, the Called setter
                // returns early and the mappings loaded by position stay. If a row loses a routine
                // it had, its mappings become an empty list.
                foreach (var item in items)
                    item.Called = item.CanCalls?.FirstOrDefault(d => d.Name.Equals(item.S_CallName));
            }
        }

        /// <summary>
        /// Load casts the stored byte back unchecked, so a stored value outside the enum is kept as
        /// it is.
        /// </summary>
        private InvokeModes invokemode;
        /// <summary>
        /// 中断调用方式
        /// </summary>
        public InvokeModes InvokeMode
        {
            get { return invokemode; }
            set { invokemode = value; }
        }

        private CounterModes countermode;
        /// <summary>
        /// 计数器方式：绝对/相对
        /// </summary>
        public CounterModes CounterMode
        {
            get { return countermode; }
            set { countermode = value; }
        }

        /// <summary>
        /// Each Load replaces this object with a new one, so a reference taken from Cycle before
        /// loading does not see the loaded text.
        /// </summary>
        private ValueModel cycle;
        /// <summary>
        /// 圈数
        /// </summary>
        public ValueModel Cycle
        {
            get { return cycle; }
        }

        /// <summary>
        /// Count, both Loads and Clone give each row an ID equal to its index. The Items setter
        /// swaps the list in without renumbering.
        /// </summary>
        private List<HSCSItem> items;
        /// <summary>
        /// 映射表项
        /// </summary>
        public List<HSCSItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        public int Count
        {
            get { return items.Count(); }
            set
            {
                // Grows by appending blank rows numbered by position. For example, going from 2 to
                // 4 adds rows with IDs 2 and 3.
                while (items.Count() < value)
                {
                    HSCSItem i = new HSCSItem(this);
                    i.ID = items.Count();
                    items.Add(i);
                }
                // Shrinks from the end and disposes each row removed. Going from 4 to 1 removes
                // rows 3, 2 and 1, in that order.
                while (items.Count() > value)
                {
                    HSCSItem l = items.LastOrDefault();
                    items.RemoveAt(items.Count() - 1);
                    if (l != null)
                        l.Dispose();
                }
            }
        }

        public HSCSModel Clone()
        {
            // The copy is built under the same network, as an EHSCSModel when this unit is EHSCS.
            // Each row is cloned with the copy as its parent, so it looks up its routine through
            // the copy's parent chain.
            HSCSModel that = this.Type == Types.EHSCS ? new EHSCSModel(this.Parent) : new HSCSModel(this.Parent);
            that.X = this.X;
            that.Y = this.Y;
            that.InstArgs = this.InstArgs;
            that.InvokeMode = this.InvokeMode;
            that.CounterMode = this.CounterMode;
            that.Cycle.Text = this.Cycle.Text;
            that.items = (from i in this.items select i.Clone(that)).ToList();
            return that;
        }

        #region IO

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);

            int total_size = 0;

            // The cycle text is converted to bytes here so their length can be counted into the
            // block size before anything is written.
            byte[] cycle = ValueConverter.GetBytes(this.cycle.Text, false);

            // Six covers the two mode bytes and the four-byte length prefix. A 4-byte cycle gives
            // a block size of 10. The row records that follow are not counted in this size.
            total_size += 6 + cycle.Length;

            writer.Write(total_size);
            writer.Write((byte)invokemode);
            writer.Write((byte)countermode);
            writer.Write(cycle.Length);
            writer.Write(cycle);

            writer.Write(Count);
            foreach (var item in items)
                item.Save(writer);
        }

        public override void Load(BinaryReader reader, int attr_len)
        {
            // Fresh fields are created before base.Load runs, so nothing from an earlier load or
            // construction survives.
            cycle = new ValueModel(null, CycleFormat);
            items = new List<HSCSItem>();

            base.Load(reader, attr_len);

            Int32 size = reader.ReadInt32();
            this.invokemode = (InvokeModes)reader.ReadByte();
            this.countermode = (CounterModes)reader.ReadByte();

            Int32 charlen = reader.ReadInt32();
            byte[] charray = reader.ReadBytes(charlen);
            try
            {
                // If the stored bytes do not parse, the cycle falls back to D0, the same default
                // the constructors use.
                this.cycle.Text = ValueConverter.ParseToString(charray, false);
            }
            catch (Exception)
            {
                this.cycle.Text = "D0";
            }

            // Whatever is left of the declared block after the fields read here is skipped. That
            // leaves the reader at the row count whatever the block held beyond them.
            size -= (6 + charray.Length); //减去已读取内容的长度


            if (size > 0)
            {
                reader.ReadBytes(size);
            }


            // Rows are numbered by their position in the file. Each row loads its own argument
            // mappings, which stay unlinked until Parent relinks them.
            Int32 count = reader.ReadInt32();
            for (Int32 i = 0; i < count; i++)
            {
                HSCSItem item = new HSCSItem(this);
                item.Load(reader);
                item.ID = i;
                items.Add(item);
            }
        }

        public override void Save(LadderUnitHeader header)
        {
            base.Save(header);

            // One table header is allocated for the unit and one item header for each row. Only
            // the first item header's address is stored, and Load reaches the rest by stepping
            // forward by each header's HeaderSize.
            var hscs = FileFormat.AllocHeader(FileHeaderTypes.HSCSLadder);
            var hscs_body = (HSCSHeader)hscs.Header;
            var headers = items.Select(e =>
            {
                return FileFormat.AllocHeader(FileHeaderTypes.HSCSItem);
            }).ToArray();
            // The table header goes in the argument slot just past the children. Load reads the
            // same index, so the child count must match on both sides.
            header.lpArgs[Children.Count()] = hscs.LPHeader;

            hscs_body.bInvokeMode = (byte)invokemode;
            hscs_body.bCounterMode = (byte)countermode;
            // The cycle text goes into string slot 0 of the table header. Load reads it back
            // through spCycle.
            FileFormat.AllocHeaderString(hscs_body, 0, cycle.Text);
            hscs_body.dwItemCount = Count;
            // An empty table stores -1 here. Load then never reads the address, because the row
            // count is zero.
            hscs_body.lpItems = headers.Count() > 0 ? headers[0].LPHeader : -1;

            for (int i = 0; i < items.Count(); i++)
            {
                var item = (HSCSItemHeader)headers[i].Header;
                items[i].Save(item);
            }
        }

        public override void Load(LadderUnitHeader header)
        {
            cycle = new ValueModel(null, CycleFormat);
            items = new List<HSCSItem>();

            base.Load(header);

            // The table header is read from the same slot Save used, the argument slot after the
            // children. Argument registers are not in this header; Load(HSCSTableHeader) restores
            // them.
            var hscs_body = (HSCSHeader)FileFormat.GetHeader(header.lpArgs[Children.Count()], FileHeaderTypes.HSCSLadder);
            this.invokemode = (InvokeModes)hscs_body.bInvokeMode;
            this.countermode = (CounterModes)hscs_body.bCounterMode;
            try
            {
                this.cycle.Text = FileFormat.GetString(hscs_body.spCycle);
            }
            catch (Exception)
            {
                this.cycle.Text = "D0";
            }
            var count = hscs_body.dwItemCount;
            var addr = hscs_body.lpItems;

            for (int i = 0; i < count; i++)
            {
                HSCSItem item = new HSCSItem(this);
                var item_body = (HSCSItemHeader)FileFormat.GetHeader(addr, FileHeaderTypes.HSCSItem);
                item.Load(item_body);
                item.ID = i;
                items.Add(item);

                // Each step moves the address past the header just read, so the rows come back in
                // the order they were saved.
                addr += item_body.HeaderSize;
            }
        }

        /// <summary>
        /// Writes the network, the position and the argument registers of the routine rows into one
        /// flat slot array. For example, a row with 2 arguments, then a coil row, then a row with 1
        /// argument give the slots [2, r0, r1, 1, r0]. Coil rows write nothing, so Load must see
        /// the same coil rows to stay in step.
        /// </summary>
        public void Save(HSCSTableHeader header)
        {
            header.dwNetworkID = Parent.ID;
            header.wX = (UInt16)X;
            header.wY = (UInt16)Y;
            int count = 0;
            foreach (var item in items)
            {
                if (item.IsCoilSet || item.IsCoilRst)
                    continue;
                // X and Y are cut to 16 bits for the header fields.
                header.spArgs[count++] = item.Args.Count();
                foreach (var a in item.Args)
                {
                    FileFormat.AllocHeaderString(header, count++, a.Register);
                }
            }
        }

        public void Load(HSCSTableHeader header)
        {
            // Walks the slots in the order Save(HSCSTableHeader) wrote them: for each non-coil
            // row, a count followed by that many register strings.
            int count_i = 0;
            foreach (var item in items)
            {
                if (item.IsCoilSet || item.IsCoilRst)
                    continue;
                var arg_c = header.spArgs[count_i++];
                for (int i = 0; i < arg_c; i++)
                {
                    // A mapping is created for every stored register even when the row has no
                    // routine yet, so registers survive until relinking. Existing mappings past
                    // the stored count are left as they are.
                    while (i >= item.Args.Count())
                        item.Args.Add(new HSCSArg(item) { ID = item.Args.Count() });
                    item.Args[i].Register = FileFormat.GetString(header.spArgs[count_i++]);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// One table row. s_target and s_callname hold the raw text alongside the validated
    /// ValueModels. A call name matching SetRegex or RstRegex turns the row into a coil action on
    /// the captured address.
    /// </summary>
    public class HSCSItem : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// 目标值格式
        /// </summary>
        public static readonly ValueFormat TargetFormat = new ValueFormat("T", ValueModel.Types.DWORD, true, false, 0,
            new Regex[]
            {
                ValueModel.VerifyDoubleWordRegex2,
                ValueModel.VerifyIntKValueRegex,
                ValueModel.QuickIntKValueRegex,
                ValueModel.VerifyIntHValueRegex,
            },
            null,
            "目标值",
            "Target",
            null);

        /// <summary>
        /// 中断程序名格式
        /// </summary>
        public static readonly ValueFormat CallNameFormat = new ValueFormat("C", ValueModel.Types.STRING, true, false, 0,
            new Regex[]
            {
                ValueModel.AnyNameRegex,
                // A row may set or reset a coil instead, written "#(SET Y10)" (see S_CallName).
                new Regex(@"^#\((?:SET|RST) [A-Z]\d+\)$", RegexOptions.IgnoreCase),
            },
            null,
            "中断程序",
            "Interruption",
            null);

        /// <summary>
        /// 输出线圈格式
        /// </summary>
        public static readonly ValueFormat CoilFormat = new ValueFormat("C", ValueModel.Types.BOOL, true, true, 0,
            new Regex[]
            {
                ValueModel.VerifyBitRegex7,
            },
            null,
            "输出线圈",
            "Output coil",
            null);

        /// <summary>
        /// Group 1 captures the coil address as written. For example, "#(set y10)" matches because
        /// of IgnoreCase and yields "y10".
        /// </summary>
        public static readonly Regex SetRegex = new Regex(@"^#\(SET ([A-Z]\d+)\)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        public static readonly Regex RstRegex = new Regex(@"^#\(RST ([A-Z]\d+)\)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private bool isdisposed;
        /// <summary>
        /// 是否已经释放？
        /// </summary>
        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        /// <summary>
        /// Called is cleared first so the routine's ArgsChanged and ArgsExchanged handlers are
        /// removed and the routine no longer references this row. A second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            this.Called = null;
            if (target != null)
                target.Dispose();
            if (callname != null)
                callname.Dispose();
            if (coil != null)
                coil.Dispose();
            args.Clear();
            parent = null;
            target = null;
            coil = null;
            callname = null;
            args = null;
        }

        public override string ToString()
        {
            // Gives, for example, "[0](K100)Int1" for row 0 with target K100 calling Int1.
            return "[" + id + "]" + "(" + s_target + ")" + s_callname;
        }

        private int id;
        /// <summary>
        /// 编号
        /// </summary>
        public int ID
        {
            get { return id; }
            set
            {
                // Raises PropertyChanged on every set, even when the value does not change.
                this.id = value;
                this.InvokePropertyChanged("ID");
            }
        }

        private HSCSModel parent;
        /// <summary>
        /// 所属的HSC单元
        /// </summary>
        public HSCSModel Parent
        {
            get { return parent; }
        }

        private ValueModel target;
        /// <summary>
        /// 目标值
        /// </summary>
        public ValueModel Target
        {
            get { return target; }
        }

        private ValueModel callname;
        /// <summary>
        /// 调用程序名
        /// </summary>
        public ValueModel CallName
        {
            get { return callname; }
        }

        private ValueModel coil;
        /// <summary>
        /// 线圈
        /// </summary>
        public ValueModel Coil
        {
            get { return coil; }
        }

        private LadderDiagramModel called;
        /// <summary>
        /// 被调用的程序
        /// </summary>
        public LadderDiagramModel Called
        {
            get { return called; }
            set
            {
                // Mappings are kept by position. Linking a routine with 3 arguments keeps mappings
                // 0 to 2 and disposes 3 and 4 if there were 5, or keeps mapping 0 and adds blank 1
                // and 2 if there was 1. Assigning null leaves an empty list.
                if (called == value)
                    return;
                if (called != null)
                {
                    called.ArgsChanged -= this.OnArgsChanged;
                    called.ArgsExchanged -= this.OnArgsExchanged;
                }
                called = value;
                List<HSCSArg> args = new List<HSCSArg>();
                if (called != null)
                {
                    called.ArgsChanged += this.OnArgsChanged;
                    called.ArgsExchanged += this.OnArgsExchanged;
                    //保留之前映射，丢弃未使用的项
                    for (int i = 0; i < called.Args.Count(); i++)
                    {
                        // Existing mappings keep their Register values, and new ones start with a
                        // null register.
                        args.Add(i >= this.args.Count() ? new HSCSArg(this) { ID = i } : this.args[i]);
                    }
                    for (int i = called.Args.Count(); i < this.args.Count(); i++)
                    {
                        this.args[i].Dispose();
                    }
                }
                this.args.Clear();
                this.args = args;
                this.InvokePropertyChanged("Called");
                this.InvokePropertyChanged("Args");
            }
        }

        public IEnumerable<LadderDiagramModel> CanCalls
        {
            get
            {
                // Climbs from the unit to its network and then two more parent levels to reach the
                // diagram list. Returns null while any link in that chain is missing, and callers
                // then get no routine.
                return parent?.Parent?.Parent?.Parent?.Diagrams?.Cast<LadderDiagramModel>();
            }
        }

        private IList<HSCSArg> args;
        /// <summary>
        /// 参数映射
        /// </summary>
        public IList<HSCSArg> Args
        {
            get { return args; }
        }

        private string s_target;
        /// <summary>
        /// 目标值表示串
        /// </summary>
        public String S_Target
        {
            get { return s_target; }
            set
            {
                s_target = value;
                this.InvokePropertyChanged("S_Target");
            }
        }

        private string s_callname;
        /// <summary>
        /// 程序名表示串
        /// </summary>
        public String S_CallName
        {
            get { return s_callname; }
            set
            {
                // The value must not be null, because Regex.Match rejects null. Both flags are
                // cleared before matching, so a plain name turns coil mode off. s_coil keeps its
                // old text when neither pattern matches.
                s_callname = value;
                this.iscoilset = false;
                this.iscoilrst = false;
                var set_m = SetRegex.Match(value);
                var rst_m = RstRegex.Match(value);
                if (set_m.Success)
                {
                    this.iscoilset = true;
                    this.s_coil = set_m.Groups[1].Value;
                }
                if (rst_m.Success)
                {
                    this.iscoilrst = true;
                    this.s_coil = rst_m.Groups[1].Value;
                }
                this.InvokePropertyChanged("S_CallName");
                // Relinking happens on every set, by exact, case-sensitive name. A coil string
                // normally matches no diagram, which leaves the row with no routine.
                this.Called = this.CanCalls?.FirstOrDefault(d => d.Name.Equals(s_callname));
            }
        }

        private string s_coil;

        public string S_Coil
        {
            get { return s_coil; }
        }

        private bool iscoilset;
        public bool IsCoilSet
        {
            get { return this.iscoilset; }
        }

        private bool iscoilrst;
        public bool IsCoilRst
        {
            get { return this.iscoilrst; }
        }

        public bool IsCoil
        {
            // True for rows written as "#(SET x)" or "#(RST x)". Save(HSCSTableHeader) and
            // Load(HSCSTableHeader) skip these rows.
            get { return this.IsCoilSet || this.IsCoilRst; }
        }

        /// <summary>
        /// The C name of the handler that calls the routine, given by InstHelper as it writes the C.
        /// </summary>
        private string cname;
        public string CName
        {
            get { return cname; }
            set
            {
                // CName only stores the value and raises PropertyChanged; nothing else here reads
                // it.
                cname = value;
                this.InvokePropertyChanged("CName");
            }
        }

        /// <summary>
        /// 复制自身，但和父单元以及被选择的程序无关
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public HSCSItem Clone(HSCSModel parent)
        {
            // The S_CallName setter relinks the copy through the new parent, and that can already
            // create mappings. Extra mappings are then added and registers copied by position. The
            // coil ValueModel is not copied, but S_Coil is derived again from the name.
            HSCSItem that = new HSCSItem(parent);
            that.ID = this.ID;
            that.s_target = that.target.Text = this.target.Text;
            that.S_CallName = that.callname.Text = this.callname.Text;
            while (that.Args.Count() < this.args.Count())
            {
                that.Args.Add(new HSCSArg(that) { ID = that.Args.Count() });
            }
            for (int i = 0; i < this.Args.Count(); i++)
            {
                that.Args[i].Register = this.Args[i].Register;
            }
            return that;
        }

        /// <summary>
        /// Disposes every mapping and rebuilds one blank mapping per argument of the current
        /// routine, so all registers are lost. With no routine, the list stays empty.
        /// </summary>
        protected void ResetArgs()
        {
            foreach (var arg in this.args)
            {
                arg.Dispose();
            }
            this.args.Clear();
            if (this.called == null)
                return;
            for (int i = 0; i < this.called.Args.Count(); i++)
            {
                this.args.Add(new HSCSArg(this) { ID = i });
            }
        }

        /// <summary>
        /// 将映像表数据写入二进制文件
        /// </summary>
        /// <param name="writer"></param>
        public void Save(BinaryWriter writer)
        {
            // The record size is 8 bytes of length prefixes plus both byte arrays, so a 4-byte
            // target and a 6-byte name give 18.
            int total_size = 0;

            byte[] target = ValueConverter.GetBytes(this.target.Text, false);
            byte[] callname = ValueConverter.GetBytes(this.callname.Text, false);

            total_size += 8 + target.Length + callname.Length;

            writer.Write(total_size);
            writer.Write(target.Length);
            writer.Write(target);
            writer.Write(callname.Length);
            writer.Write(callname);
            // The registers given to the routine's arguments follow the record.
            writer.Write(args.Count);
            foreach (var arg in args)
                writer.Write(arg.Register ?? string.Empty);
        }

        /// <summary>
        /// 从二进制文件中读取内容
        /// </summary>
        /// <param name="reader"></param>
        public void Load(BinaryReader reader)
        {
            // The eight bytes of the two length prefixes are subtracted up front. Any remainder
            // after the two arrays is then skipped before the argument list.
            Int32 size = reader.ReadInt32();
            size -= 8;

            Int32 targetlen = reader.ReadInt32();
            byte[] targetarray = reader.ReadBytes(targetlen);


            Int32 callnamelen = reader.ReadInt32();
            byte[] callnamearray = reader.ReadBytes(callnamelen);

            size -= targetlen;
            size -= callnamelen;

            if (size > 0)
            {
                reader.ReadBytes(size);
            }

            this.target.Text = ValueConverter.ParseToString(targetarray, false);
            this.s_target = this.target.Text;
            this.callname.Text = ValueConverter.ParseToString(callnamearray, false);
            // Going through the S_CallName setter rather than the field sets the coil flags and
            // tries to link the routine, which usually fails while the project is still loading.
            this.S_CallName = this.callname.Text;
            if (this.IsCoil)
            {
                try
                {
                    // An address that CoilFormat rejects is ignored, so the Coil value keeps its
                    // earlier text.
                    this.coil.Text = this.s_coil;
                }
                catch (Exception)
                {
                }
            }
            // As in Load(HSCSTableHeader), mappings are made for the registers of a routine not
            // found yet; the HSCS unit finds it again once the project is loaded (Parent).
            Int32 argcount = reader.ReadInt32();
            for (int i = 0; i < argcount; i++)
            {
                // Mappings are added as needed so each stored register has a slot, whatever the
                // linked routine currently expects.
                while (i >= this.args.Count())
                    this.args.Add(new HSCSArg(this) { ID = this.args.Count() });
                this.args[i].Register = reader.ReadString();
            }
        }

        public void Save(HSCSItemHeader header)
        {
            // Only the target and the call name go into the item header, in string slots 0 and 1.
            // Registers travel in the HSCSTableHeader instead.
            FileFormat.AllocHeaderString(header, 0, target.Text);
            FileFormat.AllocHeaderString(header, 1, callname.Text);
        }

        public void Load(HSCSItemHeader header)
        {
            // Mirrors the binary Load. The raw target is set directly, while the name goes through
            // the S_CallName setter for coil detection and linking.
            this.target.Text = FileFormat.GetString(header.spTarget);
            this.s_target = this.target.Text;
            this.callname.Text = FileFormat.GetString(header.spCallName);
            this.S_CallName = this.callname.Text;
            if (this.IsCoil)
            {
                try
                {
                    this.coil.Text = this.s_coil;
                }
                catch (Exception)
                {
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(string propertyname)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Empty strings rather than null keep S_CallName's regex matching and ToString usable
        /// before anything is loaded.
        /// </summary>
        public HSCSItem(HSCSModel _parent)
        {
            this.parent = _parent;
            this.target = new ValueModel(null, TargetFormat);
            this.callname = new ValueModel(null, CallNameFormat);
            this.coil = new ValueModel(null, CoilFormat);
            this.s_target = string.Empty;
            this.s_callname = string.Empty;
            this.s_coil = string.Empty;
            this.called = null;
            this.args = new List<HSCSArg>();
        }

        private void OnArgsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset from the routine means its argument list was rebuilt, so all mappings are
            // rebuilt blank.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.ResetArgs();
                return;
            }
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                for (int j = 0; j < e.NewItems.Count; j++)
                {
                    // Each inserted argument gets a blank mapping at the same index. Inserting one
                    // at index 1 into [a, b] gives [a, new, b].
                    args.Insert(e.NewStartingIndex, new HSCSArg(this));
                }
            }
            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                for (int j = 0; j < e.OldItems.Count; j++)
                {
                    // The mapping at the removal index is disposed and removed once for each old
                    // item, because the later mappings shift down into that index.
                    args[e.OldStartingIndex].Dispose();
                    args.RemoveAt(e.OldStartingIndex);
                }
            }
            // Renumbering afterwards keeps each mapping's ID equal to its index, which
            // HSCSArg.Argument relies on to find its routine argument.
            for (int i = 0; i < this.args.Count(); i++)
            {
                args[i].ID = i;
            }
        }

        private void OnArgsExchanged(object sender, LadderDiagramArgumentExchangeEventArgs e)
        {
            // Reverses the registers in the range the routine exchanged, while the mapping objects
            // and their IDs stay put. Start 1 and Count 3 on [a, b, c, d] give [a, d, c, b], and
            // an odd middle entry stays where it is.
            for (int i = 0; i < e.Count / 2; i++)
            {
                string str = args[e.Start + i].Register;
                args[e.Start + i].Register = args[e.Start + e.Count - 1 - i].Register;
                args[e.Start + e.Count - 1 - i].Register = str;
            }
        }

    }

    /// <summary>
    /// Maps one routine argument, the one at index ID, to a register string. Dispose drops only the
    /// link to the row, after which Argument returns null.
    /// </summary>
    public class HSCSArg : IDisposable
    {
        private HSCSItem parent;
        /// <summary>
        /// 所属的映射表项
        /// </summary>
        public HSCSItem Parent
        {
            get { return parent; }
        }

        public HSCSArg(HSCSItem _parent)
        {
            this.parent = _parent;
        }

        public void Dispose()
        {
            parent = null;
        }

        private int id;
        /// <summary>
        /// 编号
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string register;
        /// <summary>
        /// 使用的寄存器
        /// </summary>
        public string Register
        {
            get { return register; }
            set { register = value; }
        }

        private ValueModel model;
        /// <summary>
        /// 绑定的数值模型
        /// </summary>
        public ValueModel Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        /// 对应的中断程序参数
        /// </summary>
        public LadderDiagramArgument Argument
        {
            get
            {
                // Returns null with no linked routine, or with an ID outside its argument list.
                // For example, ID 3 returns null against a routine with 2 arguments.
                if (this.parent?.Called == null || id < 0 || id >= this.parent.Called.Args.Count())
                    return null;
                return this.parent.Called.Args[id];
            }
        }

        public String Name
        {
            get
            {
                if (this.Argument == null)
                    return "<null>";
                // Formats the argument as "[type]name(access)", where the access text is looked up
                // in IOAccessables_S by IOAccessable_I.
                return "[" + Argument.ValueType + "]" + Argument.Name + "(" + Argument.IOAccessables_S[Argument.IOAccessable_I] + ")";
            }
        }

        public String Comment
        {
            get
            {
                // An unresolved mapping shows an empty comment, matching the "<null>" placeholder
                // in Name.
                if (this.Argument == null)
                    return string.Empty;
                return this.Argument.Comment;
            }
        }
    }
}
