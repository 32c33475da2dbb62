/*
 * Models the PLSR ladder instruction: four operands (argument register, frequency constant or
 * register, pulse output, optional direction output) mirrored in typed fields, plus a list of
 * pulse segments. ParseBack formats the fields into operands and hands them to Parse. When called
 * otherwise, Parse reads the fields back from the parsed children, and the isparseback flag keeps
 * the two from feeding each other. Segments are kept in PLSRItem objects and stored after the
 * unit's data in the binary format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// PLSR指令单元模型
    /// </summary>
    public class PLSRModel : LadderUnitModel
    {
        /// <summary>
        /// Offset that the direction operand Y2777 parses to, since octal 2777 is 1535; Parse reads
        /// it as no direction bit.
        /// </summary>
        public const int Offset_NaN = 1535;
        private List<PLSRItem> items;
        private int iarg;
        private ValueModel.Bases tac;
        private int iac;
        private int iout;
        private int idir;
        private bool usedir;

        /// <summary>
        /// 构造函数 20180809
        /// </summary>
        public PLSRModel(LadderNetworkModel _parent) : base(_parent, LadderUnitModel.Types.DPLSRD)
        {
            // The list exists before ResetDefault, which writes the default operands through
            // ParseBack.
            items = new List<PLSRItem>();
            ResetDefault();
        }
        /// <summary>
        /// 构造函数 20180809
        /// </summary>
        public PLSRModel(LadderNetworkModel _parent, XElement _xele) : base(_parent, _xele)
        {
            // ResetDefault is not called on this path, unlike the editor constructor.
            items = new List<PLSRItem>();
        }
        /// <summary>
        /// 构造函数 20180809
        /// </summary>
        public PLSRModel(LadderNetworkModel _parent, BinaryReader _br, int _len)
            : base(_parent, _br, _len, "PLSR")
        {
            // Load, run from the base constructor, has normally built the list already; it is only
            // created here when it has not.
            if(items == null) items = new List<PLSRItem>();
        }
        /// <summary>
        /// 构造函数 20180809
        /// </summary>
        public PLSRModel(LadderNetworkModel _parent, LadderUnitHeader _header) : base(_parent, _header)
        {
            if(items == null) items = new List<PLSRItem>();
        }

        /// <summary>
        /// 用于保存项集合的引用
        /// </summary>
        public IList<PLSRItem> Items { get { return items; } }
        /// <summary>
        /// 用于保存地址寄存器的值
        /// </summary>
        public int IArg { get { return iarg; } set { iarg = value; InvokePropertyChanged("IArg"); } }
        /// <summary>
        /// 用于保存频率寄存器的基制
        /// </summary>
        public ValueModel.Bases TAC { get { return tac; } set { tac = value; InvokePropertyChanged("TAC"); } }
        /// <summary>
        /// 用于保存频率寄存器的值
        /// </summary>
        public int IAC { get { return iac; } set { iac = value; InvokePropertyChanged("IAC"); } }
        /// <summary>
        /// 用于保存脉冲输出的值
        /// </summary>
        public int IOut { get { return iout; } set { iout = value; InvokePropertyChanged("IOut"); } }
        /// <summary>
        /// 用于保存方向选择位的值
        /// </summary>
        public int IDir { get { return idir; } set { idir = value; InvokePropertyChanged("IDir"); } }
        /// <summary>
        /// 用于保存是否使用方向选择位
        /// </summary>
        public bool UseDir { get { return usedir; } set { usedir = value; InvokePropertyChanged("UseDir"); } }
        /// <summary>
        /// 返回TAC提示
        /// </summary>
        public string TAC_Hint
        {
            get
            {
                switch (tac)
                {
                    // Hint text for toggling the frequency operand between constant and register;
                    // other bases give an empty string.
                    case ValueModel.Bases.K: return "点击切换为寄存器D";
                    case ValueModel.Bases.D: return "点击切换为常量K";
                    default: return string.Empty;
                }
            }
        }
        /// <summary>
        /// 用于保存IAC的最低可输入范围
        /// </summary>
        public int IAC_LowRange { get { return 0; } }
        /// <summary>
        /// 用于保存IAC的最高可输入范围
        /// </summary>
        public int IAC_TopRange
        {
            get
            {
                switch (tac)
                {
                    // A register operand is limited to 7999 and a constant to 65535; the low limit
                    // is always 0.
                    case ValueModel.Bases.D: return 7999;
                    case ValueModel.Bases.K: return 65535;
                    default: return 0;
                }
            }
        }
        /// <summary>
        /// 设置TAC并更新相关参数
        /// </summary>
        protected void _SetTAC(ValueModel.Bases value)
        {
            // Only the fields change; the instruction operands stay as they are until ParseBack
            // runs. Example: switching to D sets IAC to 0, and switching back to K sets it to 200.
            tac = value;
            InvokePropertyChanged("TAC");
            InvokePropertyChanged("TAC_Hint");
            InvokePropertyChanged("IAC_LowRange");
            InvokePropertyChanged("IAC_TopRange");
            iac = tac == ValueModel.Bases.D ? 0 : 200;
            InvokePropertyChanged("IAC");
        }

        /// <summary>
        /// 克隆函数 20180809
        /// </summary>
        public PLSRModel Clone()
        {
            PLSRModel pmodel = new PLSRModel(Parent);
            pmodel.X = X;
            pmodel.Y = Y;
            // The new model starts from ResetDefault; parsing the source's operands then
            // overwrites the fields, because isparseback is false here.
            pmodel.Parse(InstArgs, true);
            // Segments are copied with the clone as their parent, so the two models share no
            // items.
            foreach (var item in items)
                pmodel.items.Add(item.Clone(pmodel));
            return pmodel;
        }
        /// <summary>
        /// The segments follow the unit's own data: their count, then ID, frequency and pulse
        /// count of each.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(items.Count);
            foreach (PLSRItem item in items)
            {
                // Each segment takes three Int32 values, in the order Load reads them back.
                writer.Write(item.ID);
                writer.Write(item.Freq);
                writer.Write(item.Num);
            }
        }

        /// <summary>
        /// Runs from the base constructor, before the constructor makes the list.
        /// </summary>
        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            items = new List<PLSRItem>();
            // A count of zero or less leaves the list empty; otherwise that many ID, frequency and
            // pulse triples are read.
            for (int count = reader.ReadInt32(); count > 0; count--)
                items.Add(new PLSRItem(this) { ID = reader.ReadInt32(), Freq = reader.ReadInt32(), Num = reader.ReadInt32() });
        }
        /// <summary>
        /// 默认初始化 20180809
        /// </summary>
        public void ResetDefault()
        {
            // Defaults: argument D0, frequency K200, pulse output Y0 and no direction bit.
            iarg = 0;
            tac = ValueModel.Bases.K;
            iac = 200;
            iout = 0;
            usedir = false;            
            idir = 0;
            ParseBack();
        }
        /// <summary>
        /// Set only while ParseBack is running, so the Parse it calls does not reread the fields it
        /// was given.
        /// </summary>
        private bool isparseback = false;
        /// <summary>
        /// 将定制的属性解析为_args的集合 20180808
        /// </summary>
        public void ParseBack()
        {
            isparseback = true;
            try
            {
                // Operand order: argument register, frequency with base prefix (e.g. "K200" or
                // "D0"), pulse output, then direction output, Y offsets written in octal as Parse
                // reads them. Example: IArg 100 with defaults gives D100, K200, Y0, Y2777.
                Parse(new string[] {
                    string.Format("D{0}", iarg),
                    string.Format("{0}{1}", tac, iac),
                    string.Format("Y{0}", Convert.ToString(iout, 8)),
                    usedir ? string.Format("Y{0}", Convert.ToString(idir, 8)) : "Y2777"
                },true);
            }
            finally
            {
                // Cleared in finally so a failing Parse does not leave later Parse calls skipping
                // the field update.
                isparseback = false;
            }
        }
        /// <summary>
        /// 通过_args重新载入指令 20180808
        /// </summary>
        public override void Parse(string[] _args, bool updatevmg = true, bool ignoreerror = false)
        {
            base.Parse(_args, updatevmg, ignoreerror);
            // Fields are left alone while ParseBack is running, since they are the source of these
            // operands.
            if (isparseback) return;
            iarg = Children[0].Offset;
            // If the frequency operand has no base, TAC falls back to K and IAC to 200, as in
            // ResetDefault.
            tac = Children[1].Base != ValueModel.Bases.NULL ? Children[1].Base : ValueModel.Bases.K;
            iac = Children[1].Base != ValueModel.Bases.NULL ? Children[1].Offset : 200;
            iout = Children[2].Offset;
            // The direction output counts as used unless its offset is Offset_NaN, in which case
            // IDir is 0.
            usedir = Children[3].Offset != Offset_NaN ? true : false;
            idir = Children[3].Offset != Offset_NaN ? Children[3].Offset : 0;
        }
    }
    /// <summary>
    /// PLSRItem元素类
    /// </summary>
    public class PLSRItem : IDisposable, INotifyPropertyChanged
    {
        private PLSRModel parent;
        private int id;
        private int freq;
        private int num;
        /// <summary>
        /// 构造函数 20180809
        /// </summary>
        public PLSRItem(PLSRModel _parent)
        {
            parent = _parent;
            id = 0;
            freq = 0;
            num = 0;
        }
        /// <summary>
        /// 注销函数 20180809
        /// </summary>
        public void Dispose()
        {
            parent = null;
        }
        /// <summary>
        /// 获取parent 数据 20180809
        /// </summary>
        public PLSRModel Parent { get { return parent; } }
        /// <summary>
        /// 存取ID 数据 20180809
        /// </summary>
        public int ID { get { return id; } set { id = value; } }
        /// <summary>
        /// 存取频率 数据 20180809
        /// </summary>
        public int Freq { get { return freq; } set { freq = value; IvProp("Freq"); } }
        /// <summary>
        /// 存取脉冲数 数据 20180809
        /// </summary>
        public int Num { get { return num; } set { num = value; IvProp("Num"); } }

        /// <summary>
        /// 克隆函数 20180809
        /// </summary>
        public PLSRItem Clone(PLSRModel _parent)
        {
            // Copies the values into a new item owned by _parent; the source item keeps its own
            // parent.
            return new PLSRItem(_parent) { ID = this.ID, Freq = this.Freq, Num = this.Num };
        }

        /// <summary>
        /// 数据属性改变事件 20180809
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Only Freq and Num call this; setting ID raises no change event.
        /// </summary>
        protected void IvProp(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
    }
}
