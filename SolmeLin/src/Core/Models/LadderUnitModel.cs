using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using SolmeLin.Core.Generate;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One cell of a ladder network: a contact, coil, box, line or comment at (X, Y), with one
    /// operand per format of its instruction. A unit saves to XML, to the binary stream (its
    /// mnemonic first, so Create can pick the class) and to a file header. The constructors build
    /// the operands, set Parent, and then load, so overrides of Parent and Load see the operands
    /// and whatever the Parent override set up.
    /// </summary>
    public partial class LadderUnitModel : ILadderUnitModel, INotifyPropertyChanged, IDisposable
    {
        private LadderNetworkModel parent;
        private Types type;
        private int x;
        private int y;
        private int id;
        private List<ValueModel> children;
        private bool isrisingedge;
        private bool isnew;
        private bool issearched;
        private bool isdisposed;
        private PLCInstruction inst;
        private IViewModel view;
        private FBDUnitModel fbdunit;
        private FuncModel func;
        private ITextLineUnitInfo textview;

        #region Constructors

        public LadderUnitModel(LadderNetworkModel _parent, Types _type)
        {
            type = _type;
            CreateChildren();
            Parent = _parent;
        }

        public LadderUnitModel(LadderNetworkModel _parent, XElement xele)
        {
            type = TypeOfNames[(string)xele.Attribute("Type")];
            CreateChildren();
            Parent = _parent;
            Load(xele);
        }

        /// <summary>
        /// The reader stands after the mnemonic (_type) and the length of the unit's own
        /// attributes (attr_len), which Create has read.
        /// </summary>
        public LadderUnitModel(LadderNetworkModel _parent, BinaryReader reader, int attr_len, string _type)
        {
            type = TypeOfNames[_type];
            CreateChildren();
            Parent = _parent;
            Load(reader, attr_len);
        }

        public LadderUnitModel(LadderNetworkModel _parent, LadderUnitHeader header)
        {
            type = (Types)header.wType;
            CreateChildren();
            Parent = _parent;
            Load(header);
        }

        private void CreateChildren()
        {
            children = new List<ValueModel>();
            foreach (ValueFormat vformat in Formats[(int)type].Formats)
                children.Add(vformat.Type >= ValueModel.Types.REALTIME && vformat.Type <= ValueModel.Types.CALENDAR
                    ? new TimeModel(this, vformat) : new ValueModel(this, vformat));
        }

        /// <summary>
        /// The class that carries the data of each type; other types are plain units.
        /// </summary>
        public static LadderUnitModel Create(LadderNetworkModel parent, Types type)
        {
            switch (type)
            {
                case Types.CALL: return new CALLModel(parent);
                case Types.ATCH: return new ATCHModel(parent);
                case Types.HSCS: return new HSCSModel(parent);
                case Types.EHSCS: return new EHSCSModel(parent);
                case Types.ZRNR: return new ZRNRModel(parent);
                case Types.ECAM: return new ECAMModel(parent);
                case Types.HMIPLINE: return new HMIPLINEModel(parent);
                case Types.DPLSRD: return new PLSRModel(parent);
                case Types.DVIT: return new DVITModel(parent);
                case Types.EPID: return new EPIDModel(parent);
                case Types.TECAM_DATASET: return new TECAMDataSetModel(parent);
                case Types.ARCF: return new ARCHFModel(parent);
                case Types.ARCI: return new ARCHIModel(parent);
                case Types.LINEF: return new LINEFModel(parent);
                case Types.LINEI: return new LINEIModel(parent);
                case Types.LINEEXTEND: return new LadderExtendLineSource(parent);
                case Types.LINEEXTENDTARGET: return new LadderExtendLineTarget(parent);
                case Types.EXPR: case Types.EXPRD: case Types.EXPRF: case Types.EXPRB: return new EXPRModel(parent, type);
                case Types.UNITCOMMENT: return CreateUnitComment(parent);
                case Types.LINECOMMENT: return CreateLineComment(parent);
                default: return new LadderUnitModel(parent, type);
            }
        }

        // The comment classes cache WPF text; kept apart so that the factory itself stays free of it.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LadderUnitModel CreateUnitComment(LadderNetworkModel parent) { return new LadderUnitComment(parent); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LadderUnitModel CreateLineComment(LadderNetworkModel parent) { return new LadderLineComment(parent); }

        /// <summary>
        /// Reads a unit written by Save(BinaryWriter).
        /// </summary>
        public static LadderUnitModel Create(LadderNetworkModel parent, BinaryReader reader)
        {
            string name = reader.ReadString();
            int attr_len = reader.ReadInt32();
            switch (TypeOfNames[name])
            {
                case Types.CALL: return new CALLModel(parent, reader, attr_len, name);
                case Types.ATCH: return new ATCHModel(parent, reader, attr_len, name);
                case Types.HSCS: return new HSCSModel(parent, reader, attr_len, name);
                case Types.EHSCS: return new EHSCSModel(parent, reader, attr_len, name);
                case Types.ZRNR: return new ZRNRModel(parent, reader, attr_len, name);
                case Types.ECAM: return new ECAMModel(parent, reader, attr_len, name);
                case Types.HMIPLINE: return new HMIPLINEModel(parent, reader, attr_len, name);
                case Types.DPLSRD: return new PLSRModel(parent, reader, attr_len);
                case Types.DVIT: return new DVITModel(parent, reader, attr_len, name);
                case Types.EPID: return new EPIDModel(parent, reader, attr_len, name);
                case Types.TECAM_DATASET: return new TECAMDataSetModel(parent, reader, attr_len, name);
                case Types.ARCF: return new ARCHFModel(parent, reader, attr_len, name);
                case Types.ARCI: return new ARCHIModel(parent, reader, attr_len, name);
                case Types.LINEF: return new LINEFModel(parent, reader, attr_len, name);
                case Types.LINEI: return new LINEIModel(parent, reader, attr_len, name);
                case Types.LINEEXTEND: return new LadderExtendLineSource(parent, reader, attr_len, name);
                case Types.LINEEXTENDTARGET: return new LadderExtendLineTarget(parent, reader, attr_len, name);
                case Types.EXPR: case Types.EXPRD: case Types.EXPRF: case Types.EXPRB: return new EXPRModel(parent, reader, attr_len, name);
                default: return new LadderUnitModel(parent, reader, attr_len, name);
            }
        }

        /// <summary>
        /// Reads a unit written by Save(XElement).
        /// </summary>
        public static LadderUnitModel Create(LadderNetworkModel parent, XElement xele)
        {
            switch (TypeOfNames[(string)xele.Attribute("Type")])
            {
                case Types.CALL: return new CALLModel(parent, xele);
                case Types.ATCH: return new ATCHModel(parent, xele);
                case Types.HSCS: return new HSCSModel(parent, xele);
                case Types.EHSCS: return new EHSCSModel(parent, xele);
                case Types.ZRNR: return new ZRNRModel(parent, xele);
                case Types.ECAM: return new ECAMModel(parent, xele);
                case Types.HMIPLINE: return new HMIPLINEModel(parent, xele);
                case Types.DPLSRD: return new PLSRModel(parent, xele);
                case Types.DVIT: return new DVITModel(parent, xele);
                case Types.EPID: return new EPIDModel(parent, xele);
                case Types.TECAM_DATASET: return new TECAMDataSetModel(parent, xele);
                case Types.ARCF: return new ARCHFModel(parent, xele);
                case Types.ARCI: return new ARCHIModel(parent, xele);
                case Types.LINEF: return new LINEFModel(parent, xele);
                case Types.LINEI: return new LINEIModel(parent, xele);
                case Types.LINEEXTEND: return new LadderExtendLineSource(parent, xele);
                case Types.LINEEXTENDTARGET: return new LadderExtendLineTarget(parent, xele);
                case Types.EXPR: case Types.EXPRD: case Types.EXPRF: case Types.EXPRB: return new EXPRModel(parent, xele);
                default: return new LadderUnitModel(parent, xele);
            }
        }

        /// <summary>
        /// Reads a unit written by Save(LadderUnitHeader).
        /// </summary>
        public static LadderUnitModel Create(LadderNetworkModel parent, LadderUnitHeader header)
        {
            switch ((Types)header.wType)
            {
                case Types.CALL: return new CALLModel(parent, header);
                case Types.ATCH: return new ATCHModel(parent, header);
                case Types.HSCS: return new HSCSModel(parent, header);
                case Types.EHSCS: return new EHSCSModel(parent, header);
                case Types.ZRNR: return new ZRNRModel(parent, header);
                case Types.ECAM: return new ECAMModel(parent, header);
                case Types.HMIPLINE: return new HMIPLINEModel(parent, header);
                case Types.DPLSRD: return new PLSRModel(parent, header);
                case Types.DVIT: return new DVITModel(parent, header);
                case Types.EPID: return new EPIDModel(parent, header);
                case Types.TECAM_DATASET: return new TECAMDataSetModel(parent, header);
                case Types.ARCF: return new ARCHFModel(parent, header);
                case Types.ARCI: return new ARCHIModel(parent, header);
                case Types.LINEF: return new LINEFModel(parent, header);
                case Types.LINEI: return new LINEIModel(parent, header);
                case Types.LINEEXTEND: return new LadderExtendLineSource(parent, header);
                case Types.LINEEXTENDTARGET: return new LadderExtendLineTarget(parent, header);
                case Types.EXPR: case Types.EXPRD: case Types.EXPRF: case Types.EXPRB: return new EXPRModel(parent, header);
                default: return new LadderUnitModel(parent, header);
            }
        }

        /// <summary>
        /// Units of these types keep data of their own besides their operands.
        /// </summary>
        private static readonly HashSet<Types> specialtypes = new HashSet<Types>
        {
            Types.CALL, Types.ATCH, Types.HSCS, Types.EHSCS, Types.ZRNR, Types.ECAM, Types.HMIPLINE, Types.DPLSRD,
            Types.DVIT, Types.EPID, Types.TECAM_DATASET, Types.ARCF, Types.ARCI, Types.LINEF, Types.LINEI,
            Types.POLYLINEF, Types.POLYLINEI, Types.EXPR, Types.EXPRD, Types.EXPRF, Types.EXPRB
        };

        public bool IsSpecial()
        {
            return specialtypes.Contains(type);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Moving a unit to another network moves its operands to that network's value manager.
        /// </summary>
        public virtual LadderNetworkModel Parent
        {
            get { return parent; }
            set
            {
                if (parent == value) return;
                IValueManager oldmanager = ValueManager;
                parent = value;
                IValueManager newmanager = ValueManager;
                if (oldmanager != newmanager)
                {
                    foreach (ValueModel child in children)
                    {
                        oldmanager?.Remove(child);
                        newmanager?.Add(child);
                    }
                }
                InvokePropertyChanged("Parent");
            }
        }
        IModel IModel.Parent { get { return parent; } }

        public IViewModel View
        {
            get { return view; }
            set { view = value; }
        }

        /// <summary>
        /// The FBD block this unit is the core of.
        /// </summary>
        public FBDUnitModel FBDUnit
        {
            get { return fbdunit; }
            set { fbdunit = value; }
        }

        public Types Type { get { return type; } }
        public LadderUnitFormat Format { get { return Formats[(int)type]; } }
        public Shapes Shape { get { return Format.Shape; } }
        public string InstName { get { return Format.Name; } }

        public int X
        {
            get { return x; }
            set { x = value; InvokePropertyChanged("X"); }
        }

        public int Y
        {
            get { return y; }
            set { y = value; InvokePropertyChanged("Y"); }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public IList<ValueModel> Children { get { return children; } }

        /// <summary>
        /// The operands that name an address, which can carry a comment.
        /// </summary>
        public IEnumerable<ValueModel> CommentableChildren
        {
            get { return children.Where(c => c.Base != ValueModel.Bases.NULL && !c.IsConstant); }
        }

        /// <summary>
        /// The operands with each text once, in operand order.
        /// </summary>
        public IEnumerable<ValueModel> UniqueChildren
        {
            get { return children.Where(c => c.Text.Length > 0).GroupBy(c => c.Text.ToUpper()).Select(g => g.First()); }
        }

        /// <summary>
        /// The operand texts; setting them parses them as Parse does.
        /// </summary>
        public string[] InstArgs
        {
            get { return children.Select(c => c.Text).ToArray(); }
            set { Parse(value); }
        }

        /// <summary>
        /// The box runs only on the rising edge of its condition (shown as "(P)").
        /// </summary>
        public bool IsRisingEdge
        {
            get { return isrisingedge; }
            set { isrisingedge = value; InvokePropertyChanged("IsRisingEdge"); }
        }

        /// <summary>
        /// False in a masked network, whose units are not compiled.
        /// </summary>
        public bool IsUsed { get { return parent == null || !parent.IsMasked; } }

        /// <summary>
        /// Changed since the network was last compiled.
        /// </summary>
        public bool IsNew
        {
            get { return isnew; }
            set { isnew = value; }
        }

        /// <summary>
        /// Mark of the ladder graph searches.
        /// </summary>
        public bool IsSearched
        {
            get { return issearched; }
            set { issearched = value; }
        }

        public bool IsCommentMode { get { return parent?.IsCommentMode ?? false; } }
        public LadderModes LadderMode { get { return parent?.LadderMode ?? LadderModes.Edit; } }

        /// <summary>
        /// The instruction compiled from this unit.
        /// </summary>
        public PLCInstruction Inst
        {
            get { return inst; }
            set { inst = value; }
        }

        public IProjectModel Project { get { return parent?.Parent?.Parent; } }
        public IValueManager ValueManager { get { return parent?.ValueManager; } }
        public IInteractionFacade IFParent { get { return Project?.IFParent ?? App.IFParent; } }

        /// <summary>
        /// The unit is a pulse-table instruction (PLSR, HSCS, ZRNR, ...).
        /// </summary>
        public virtual bool IsPLSTable { get { return false; } }

        /// <summary>
        /// The unit occupies a pulse output channel.
        /// </summary>
        public virtual bool UsedPLSID { get { return false; } }

        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// The cell of a text-line view that shows this unit.
        /// </summary>
        public ITextLineUnitInfo TextView { get { return textview; } set { textview = value; } }

        #endregion

        #region Operands

        /// <summary>
        /// Sets the operand texts (missing ones empty). Every text is checked first, so a bad one
        /// throws and changes nothing, unless ignoreerror keeps the old text of the bad operands
        /// only. With updatevmg the operands are taken out of the value manager while they change.
        /// </summary>
        public virtual void Parse(string[] _args, bool updatevmg = true, bool ignoreerror = false)
        {
            bool[] valid = new bool[children.Count];
            for (int i = 0; i < children.Count; i++)
            {
                ValueModel child = children[i];
                ValueModel probe = child is TimeModel ? new TimeModel(null, child.Format) : new ValueModel(null, child.Format);
                ValueParseException error = probe.Assert(Arg(_args, i));
                if (error != null && !ignoreerror) throw error;
                valid[i] = error == null;
            }
            IValueManager manager = updatevmg ? ValueManager : null;
            if (manager != null)
                foreach (ValueModel child in children) manager.Remove(child);
            try
            {
                for (int i = 0; i < children.Count; i++)
                    if (valid[i]) children[i].Text = Arg(_args, i);
            }
            finally
            {
                if (manager != null)
                    foreach (ValueModel child in children) manager.Add(child);
            }
            isnew = true;
            InvokePropertyChanged("InstArgs");
            InvokeChanged(LadderUnitAction.UPDATE);
        }

        /// <summary>
        /// The C function a CALLM unit calls, null for other units.
        /// </summary>
        public FuncModel Func { get { return func; } }

        /// <summary>
        /// Makes this a call of the function: after the name, one operand for each argument,
        /// typed after it (BIT, WORD, UWORD, DWORD, UDWORD, FLOAT) and passed by address, so it
        /// must be a register. Texts that do not fit stay empty; the placeholder "???" stays as it is.
        /// </summary>
        public void Parse(FuncModel _func, string[] _args, Types _type)
        {
            IValueManager manager = ValueManager;
            if (manager != null)
                foreach (ValueModel child in children) manager.Remove(child);
            func = _func;
            type = _type;
            CreateChildren();
            CreateFuncChildren();
            if (manager != null)
                foreach (ValueModel child in children) manager.Add(child);
            Parse(_args, true, true);
        }

        private void CreateFuncChildren()
        {
            for (int i = 0; func != null && i < func.ArgCount; i++)
            {
                string argtype = func.GetArgType(i).Trim().ToUpper();
                Kind kind = kinds[argtype == "BIT" ? 'o' : argtype.EndsWith("DWORD") ? 'D' : argtype == "FLOAT" ? 'F' : 'W'];
                ValueModel.Types vtype = argtype == "UWORD" ? ValueModel.Types.UWORD : argtype == "UDWORD" ? ValueModel.Types.UDWORD : kind.Type;
                string argname = func.GetArgName(i);
                children.Add(new ValueModel(this, new ValueFormat(argname, vtype, kind.CanRead, kind.CanWrite, children.Count,
                    kind.Regexs, null, argname, argname)));
            }
        }

        private static string Arg(string[] args, int i)
        {
            return args != null && i < args.Length && args[i] != null ? args[i] : string.Empty;
        }

        /// <summary>
        /// The mnemonic and the operands, separated by tabs: two after a column shorter than four
        /// characters, one otherwise.
        /// </summary>
        public string ToInstString()
        {
            StringBuilder s = new StringBuilder(InstName);
            string prev = InstName;
            foreach (ValueModel child in children)
            {
                s.Append(prev.Length >= 4 ? "\t" : "\t\t");
                s.Append(child.Text);
                prev = child.Text;
            }
            return s.ToString();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("({1:s}={0:s})", parent?.Parent?.Name ?? "null", Properties.Resources.Diagram));
            builder.Append(string.Format("({1:s}={0:s})", parent?.ID.ToString() ?? "null", Properties.Resources.Network));
            builder.Append(string.Format("(X={0:d},Y={1:d})", x, y));
            builder.Append(string.Format("({0:s}", InstName));
            foreach (ValueModel child in children)
                builder.AppendFormat(" {0:s}", child.Text);
            builder.Append(")");
            return builder.ToString();
        }

        /// <summary>
        /// A copy of this unit with copies of its operands, not registered anywhere and with no
        /// listeners.
        /// </summary>
        protected LadderUnitModel CloneUnit()
        {
            LadderUnitModel result = (LadderUnitModel)MemberwiseClone();
            result.PropertyChanged = null;
            result.Changed = null;
            result.CreateChildren();
            result.CreateFuncChildren();
            for (int i = 0; i < children.Count; i++)
                result.children[i].Assert(children[i].Text);
            return result;
        }

        #endregion

        #region ILadderUnitModel

        IEnumerable<IValueModel> ILadderUnitModel.Children { get { return children; } }

        IValueModel ILadderUnitModel.GetChild(int _id)
        {
            return _id >= 0 && _id < children.Count ? children[_id] : null;
        }

        IValueModel ILadderUnitModel.GetNext(IValueModel vmodel)
        {
            int index = children.IndexOf(vmodel as ValueModel);
            return index >= 0 && index + 1 < children.Count ? children[index + 1] : null;
        }

        IValueModel ILadderUnitModel.GetPrev(IValueModel vmodel)
        {
            int index = children.IndexOf(vmodel as ValueModel);
            return index > 0 ? children[index - 1] : null;
        }

        int ILadderUnitModel.IndexOf(IValueModel child)
        {
            return children.IndexOf(child as ValueModel);
        }

        LadderUnitTypes ILadderUnitModel.Type { get { return ToUnitType(type); } }
        LadderUnitShapes ILadderUnitModel.Shape { get { return ToUnitShape(type, Shape); } }

        /// <summary>
        /// The drawing category of a unit type in the text-line views.
        /// </summary>
        public static LadderUnitTypes ToUnitType(Types type)
        {
            switch (type)
            {
                case Types.LDP: return LadderUnitTypes.XIC;
                case Types.LDF: return LadderUnitTypes.XIC_FALLING;
                case Types.LDI: return LadderUnitTypes.XIO;
                case Types.LDIM: return LadderUnitTypes.NOT;
                case Types.LDIIM: return LadderUnitTypes.NO_LOD;
                case Types.OUTIM: return LadderUnitTypes.OR_NOT_LOD;
                case Types.MEP: return LadderUnitTypes.AND;
                case Types.MEF: return LadderUnitTypes.NAND;
                case Types.INV: return LadderUnitTypes.AND_LOD;
                case Types.HLINE: return LadderUnitTypes.HLINE;
                case Types.SET: return LadderUnitTypes.SET;
                case Types.SETIM: return LadderUnitTypes.SETI;
                case Types.RST: return LadderUnitTypes.RST;
                case Types.RSTIM: return LadderUnitTypes.RSTI;
                case Types.TON: return LadderUnitTypes.TON;
                case Types.TOF: return LadderUnitTypes.TOF;
                case Types.TONR: return LadderUnitTypes.TMR;
                case Types.LDPB: return LadderUnitTypes.M_r_TRIG_EXTEND;
                case Types.LDFB: return LadderUnitTypes.M_f_TRIG_EXTEND;
                case Types.PLS: return LadderUnitTypes.T_PULSE_EXTEND;
                case Types.PLF: return LadderUnitTypes.NT_PULSE_EXTEND;
                case Types.LDWEQ: return LadderUnitTypes.CMPW_EE;
                case Types.LDWNE: return LadderUnitTypes.CMPW_NE;
                case Types.LDWLE: return LadderUnitTypes.CMPW_LE;
                case Types.LDWGE: return LadderUnitTypes.CMPW_GE;
                case Types.LDWL: return LadderUnitTypes.CMPW_LT;
                case Types.LDWG: return LadderUnitTypes.CMPW_GT;
                case Types.LDDEQ: return LadderUnitTypes.CMPD_EE;
                case Types.LDDNE: return LadderUnitTypes.CMPD_NE;
                case Types.LDDLE: return LadderUnitTypes.CMPD_LE;
                case Types.LDDGE: return LadderUnitTypes.CMPD_GE;
                case Types.LDDL: return LadderUnitTypes.CMPD_LT;
                case Types.LDDG: return LadderUnitTypes.CMPD_GT;
                case Types.LDFEQ: return LadderUnitTypes.CMPF_EE;
                case Types.LDFNE: return LadderUnitTypes.CMPF_NE;
                case Types.LDFLE: return LadderUnitTypes.CMPF_LE;
                case Types.LDFGE: return LadderUnitTypes.CMPF_GE;
                case Types.LDFL: return LadderUnitTypes.CMPF_LT;
                case Types.LDFG: return LadderUnitTypes.CMPF_GT;
                default: return LadderUnitTypes.NULL;
            }
        }

        /// <summary>
        /// The drawing shape of a unit in the text-line views.
        /// </summary>
        public static LadderUnitShapes ToUnitShape(Types type, Shapes shape)
        {
            switch (type)
            {
                case Types.LINEEXTEND:
                case Types.LINEEXTENDTARGET: return LadderUnitShapes.UNIT_EXTEND;
                case Types.MEP:
                case Types.MEF:
                case Types.INV: return LadderUnitShapes.Triangle;
            }
            switch (shape)
            {
                case Shapes.Input: return LadderUnitShapes.IN;
                case Shapes.OutputRect: return LadderUnitShapes.OUTPUT_RECT;
                default: return LadderUnitShapes.NULL;
            }
        }

        #endregion

        #region Save / Load

        public virtual void Save(XElement xele)
        {
            xele.SetAttributeValue("Type", InstName);
            xele.SetAttributeValue("X", x);
            xele.SetAttributeValue("Y", y);
            if (isrisingedge) xele.SetAttributeValue("IsRisingEdge", true);
            foreach (ValueModel child in children)
                xele.Add(new XElement("Arg", child.Text));
        }

        /// <summary>
        /// Operand texts that no longer fit their format are left empty.
        /// </summary>
        public virtual void Load(XElement xele)
        {
            x = (int?)xele.Attribute("X") ?? 0;
            y = (int?)xele.Attribute("Y") ?? 0;
            isrisingedge = (bool?)xele.Attribute("IsRisingEdge") ?? false;
            ParseLoaded(xele.Elements("Arg").Select(e => e.Value).ToArray());
        }

        /// <summary>
        /// A CALLM finds its function again by the name in its first operand (the project loads
        /// its functions before its diagrams), so the operands of the arguments come back too.
        /// </summary>
        private void ParseLoaded(string[] args)
        {
            FuncModel loaded = type != Types.CALLM || args.Length == 0 ? null
                : (FuncModel)Project?.Funcs.FirstOrDefault(f => f.Name.Equals(args[0]));
            if (loaded != null)
                Parse(loaded, args, type);
            else
                Parse(args, true, true);
        }

        /// <summary>
        /// The mnemonic, the length of the unit's own attributes, then those attributes: X, Y, the
        /// rising-edge flag and the operand texts. Subclasses append their data after them.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            writer.Write(InstName);
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter attrs = new BinaryWriter(stream))
            {
                attrs.Write(x);
                attrs.Write(y);
                attrs.Write(isrisingedge);
                attrs.Write(children.Count);
                foreach (ValueModel child in children)
                    attrs.Write(child.Text);
                attrs.Flush();
                writer.Write((int)stream.Length);
                writer.Write(stream.ToArray());
            }
        }

        /// <summary>
        /// Reads the attributes written by Save; attr_len bytes are taken, so attributes added by
        /// a later version are skipped.
        /// </summary>
        public virtual void Load(BinaryReader reader, int attr_len)
        {
            using (BinaryReader attrs = new BinaryReader(new MemoryStream(reader.ReadBytes(attr_len))))
            {
                x = attrs.ReadInt32();
                y = attrs.ReadInt32();
                isrisingedge = attrs.ReadBoolean();
                string[] args = new string[attrs.ReadInt32()];
                for (int i = 0; i < args.Length; i++)
                    args[i] = attrs.ReadString();
                ParseLoaded(args);
            }
        }

        /// <summary>
        /// Reads the mnemonic and the attribute length written by Save, then the unit.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            reader.ReadString();
            Load(reader, reader.ReadInt32());
        }

        /// <summary>
        /// Type, cell and one string slot per operand; the slot after them is left to the
        /// subclasses with data of their own.
        /// </summary>
        public virtual void Save(LadderUnitHeader header)
        {
            header.wType = (ushort)type;
            header.bX = (byte)x;
            header.bY = (byte)y;
            for (int i = 0; i < children.Count && i < header.lpArgs.Length; i++)
                FileFormat.AllocHeaderString(header, i, children[i].Text);
        }

        public virtual void Load(LadderUnitHeader header)
        {
            x = header.bX;
            y = header.bY;
            string[] args = new string[Math.Min(children.Count, header.lpArgs.Length)];
            for (int i = 0; i < args.Length; i++)
                args[i] = FileFormat.GetString(header.lpArgs[i]);
            Parse(args, true, true);
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Raised when the unit is added, removed, moved or changed.
        /// </summary>
        public event LadderUnitChangedEventHandler Changed;

        public void InvokeChanged(LadderUnitAction action)
        {
            Changed?.Invoke(this, new LadderUnitChangedEventArgs(action));
        }

        /// <summary>
        /// Takes the operands out of the value manager and releases them.
        /// </summary>
        public virtual void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            foreach (ValueModel child in children)
                child.Dispose();
            parent = null;
            inst = null;
            view = null;
            PropertyChanged = null;
            Changed = null;
        }

        #endregion
    }
}
