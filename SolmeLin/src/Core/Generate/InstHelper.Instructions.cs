using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SolmeLin.Core.Helpers;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// The state InstHelper.cs and InstHelper.CProgram.cs share, and the C written for each
    /// instruction.
    /// Operands are C expressions by the time an instruction is written (_ToCArgs): bits are
    /// XBit/YBit/MBit/SBit/CBit/TBit[n] (int8_t), words DWord/TVWord/CVWord/AIWord/AOWord/VWord/
    /// ZWord[n] (int16_t), 32-bit counters CVDoubleWord[n], and a wider type is read through a
    /// pointer cast as FuncBlockHelper.ToValue writes it. The result of a rung lives on a stack of
    /// int8_t locals _stack_0, _stack_1, ... of which stackTop are in use (MPS/MRD/MPP keep theirs
    /// in _mstack_n). Edges, counters, timers and the like keep their state in _global at the slot
    /// _InstToCCode gave the instruction (GlobalAddr). An instruction that is no plain C calls
    /// the runtime as _name(en, operands...), each operand by pointer.
    /// </summary>
    public abstract partial class InstHelper
    {
        #region State shared by the partial files

        private static SFCLadderModel sfcladder;
        private static Dictionary<int, List<SFCUnitModel>> sfcs = new Dictionary<int, List<SFCUnitModel>>();
        private static Dictionary<int, List<SFCOrMergeModel>> orms = new Dictionary<int, List<SFCOrMergeModel>>();
        private static LadderDiagramModel diagram;
        private static int globalTotal;
        private static int global16Total;
        private static int globalCount;
        private static int global16Count;
        private static int stackTop;
        private static int mstackTop;
        private static int forTop;
        private static int debugindex;
        private static HashSet<int> sidvisits = new HashSet<int>();
        private static Queue<int> sidqueue = new Queue<int>();
        private static Dictionary<int, PLCInstruction> ctds = new Dictionary<int, PLCInstruction>();
        private static List<ATCHModel> atchs = new List<ATCHModel>();
        private static List<HSCSItem> hscss = new List<HSCSItem>();
        private static bool hasist;
        private static bool hastecam;
        private static bool hasroute;
        /// <summary>
        /// One entry per 32 step numbers whose _stlrst word RunLadder must apply.
        /// </summary>
        private static bool[] stlused = new bool[32];
        /// <summary>
        /// Depth of the bit stack of each C function, by the index of its first instruction.
        /// </summary>
        private static Dictionary<int, int> stsizes = new Dictionary<int, int>();
        private static List<string> cfiles = new List<string>();

        /// <summary>
        /// The open STL block: its step, its instruction, and the coils driven in it, which are
        /// switched off when the step is left.
        /// </summary>
        private static int stlid = -1;
        private static PLCInstruction stlinst;
        private static List<string> stlouts = new List<string>();
        /// <summary>
        /// The levels (N0..N7) of the open MC blocks, innermost last; mc_count is their number.
        /// </summary>
        private static Stack<int> mclevels = new Stack<int>();

        #endregion

        #region Bit stack and locals

        /// <summary>
        /// The instructions that push a result: the LD forms and A2, which starts a branch at the
        /// rail. WON, WOF, WUE, WDE and EXPRB go in series with the result so far.
        /// </summary>
        private static bool _IsLoad(string name)
        {
            return name.StartsWith("LD") || name == "A2";
        }

        private static bool _IsBlockOp(string name)
        {
            return name == "ANDB" || name == "ORB" || name == "XORB" || name == "POP";
        }

        /// <summary>
        /// Records in stsizes the deepest bit stack of the function starting at start: one entry
        /// per open LD, one more while an SFC step's output condition is on it.
        /// </summary>
        private static void _CalcStackSize(List<PLCInstruction> insts, int start)
        {
            int depth = 0, max = 0;
            for (int i = start; i < insts.Count && insts[i][0] != "FUNC"; i++)
            {
                string name = insts[i][0];
                if (_IsLoad(name)) depth++;
                else if (_IsBlockOp(name) && depth > 0) depth--;
                max = Math.Max(max, depth + (name == "SFC" ? 1 : 0));
            }
            stsizes[start] = max;
        }

        /// <summary>
        /// Declares the locals of the function starting at start (bit stack, MPS stack, loop
        /// counters, the edge of a run of rising-edge outputs, exchange temporaries and the local
        /// registers LB/LW/LD/LF it uses) and starts its state afresh.
        /// </summary>
        private static void _CalcLocalVars(StreamWriter sw, List<PLCInstruction> insts, int start)
        {
            int mdepth = 0, mmax = 0, fdepth = 0, fmax = 0;
            bool edge = false, xch = false;
            int[] locals = new int[4];
            for (int i = start; i < insts.Count && insts[i][0] != "FUNC"; i++)
            {
                PLCInstruction inst = insts[i];
                switch (inst[0])
                {
                    case "MPS": mmax = Math.Max(mmax, ++mdepth); break;
                    case "MPP": if (mdepth > 0) mdepth--; break;
                    case "FOR": fmax = Math.Max(fmax, ++fdepth); break;
                    case "NEXT": if (fdepth > 0) fdepth--; break;
                    case "SFC": edge = xch = true; break;
                    case "XCH": case "XCHD": case "XCHF": xch = true; break;
                }
                edge |= inst.ProtoType?.IsRisingEdge == true;
                // Local registers are in the operands, and in the registers a CALL passes.
                IEnumerable<string> texts = Enumerable.Range(1, Math.Max(inst.Count - 1, 0)).Select(j => inst[j]);
                if (inst.ProtoType is CALLModel)
                    texts = texts.Concat(((CALLModel)inst.ProtoType).Items.Select(item => callregex.Replace(item.Register ?? "", "_l$1[$2]").ToLower()));
                foreach (string text in texts)
                    foreach (Match m in localregex.Matches(text))
                    {
                        int k = "bwdf".IndexOf(m.Groups[1].Value);
                        locals[k] = Math.Max(locals[k], int.Parse(m.Groups[2].Value) + 1);
                    }
            }
            int size;
            stsizes.TryGetValue(start, out size);
            if (size > 0)
                sw.Write("int8_t {0};\n", string.Join(", ", Enumerable.Range(0, size).Select(i => string.Format("_stack_{0} = 0", i))));
            if (mmax > 0)
                sw.Write("int8_t {0};\n", string.Join(", ", Enumerable.Range(0, mmax).Select(i => string.Format("_mstack_{0} = 0", i))));
            if (fmax > 0)
                sw.Write("int32_t {0};\n", string.Join(", ", Enumerable.Range(0, fmax).Select(i => string.Format("_for_{0}", i))));
            if (edge)
                sw.Write("int8_t _edge = 0;\n");
            if (xch)
                sw.Write("int16_t _tw;\nint32_t _td;\nfloat _tf;\n");
            string[] ltypes = { "int8_t", "int16_t", "int32_t", "float" };
            for (int k = 0; k < 4; k++)
                if (locals[k] > 0)
                    sw.Write("{0} _l{1}[{2}];\n", ltypes[k], "bwdf"[k], locals[k]);
            stackTop = 0;
            mstackTop = 0;
            forTop = 0;
            stlid = -1;
            stlinst = null;
            stlouts.Clear();
            mclevels.Clear();
            mc_count = 0;
            isoutputting = false;
            hasrisingedge = false;
        }

        private static void _ResetStateRange(StreamWriter sw, int start, int count, bool simumode)
        {
            sw.Write("for (_iter = {0}; _iter < {1}; _iter++) SBit[_iter] = 0;\n", start, start + count);
        }

        private static void _ResetOutputRange(StreamWriter sw, int start, int count, bool simumode)
        {
            sw.Write("for (_iter = {0}; _iter < {1}; _iter++) YBit[_iter] = 0;\n", start, start + count);
        }

        private static string _Top()
        {
            return stackTop > 0 ? string.Format("_stack_{0}", stackTop - 1) : "1";
        }

        private static void _Push(StreamWriter sw, string expr)
        {
            sw.Write("_stack_{0} = {1};\n", stackTop++, expr);
        }

        /// <summary>
        /// Combines expr into the top of the stack with &amp;&amp; or ||.
        /// </summary>
        private static void _Combine(StreamWriter sw, string op, string expr)
        {
            if (stackTop == 0)
                _Push(sw, expr);
            else
                sw.Write("_stack_{0} = _stack_{0} {1} ({2});\n", stackTop - 1, op, expr);
        }

        #endregion

        #region Operands

        private static readonly Regex localregex = new Regex(@"\b_l([bwdf])\[(\d+)\]", RegexOptions.Compiled);
        private static readonly Regex callregex = new Regex(@"^L([BWDF])(\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex kgroupregex = new Regex(@"^K([1-8])[XYMS]", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex variantregex = new Regex(@"^(?:AND|OR|A)(.+)$", RegexOptions.Compiled);
        private static readonly Regex compareregex = new Regex(@"^(?:LD|A|OR)([WDF])(=|<>|<=|>=|<|>)$", RegexOptions.Compiled);
        private static readonly Regex tcvalueregex = new Regex(@"^(?:(TV|CV)Word\[(.+)\]|CVDoubleWord\[(\d+)(.*)\]|\*\(\(\w+\)\(CVDoubleWord\+(\d+)(.*)\)\))$", RegexOptions.Compiled);
        private static readonly Regex tcbitregex = new Regex(@"^([TC])Bit\[(\d+)(.*)\]$", RegexOptions.Compiled);

        /// <summary>
        /// The C expression of an operand: a soft element, a constant, a local register (_lb,
        /// _lw, _ld, _lf), a bit of a word (_wbit) or a group of bits read as a number (_kbits).
        /// Names and expressions are kept as written.
        /// </summary>
        public static string ToCValue(ValueModel vmodel)
        {
            string text = vmodel.Text;
            if (text.Length == 0) return text;
            if (vmodel.IsLocal)
                return string.Format("_l{0}[{1}]", char.ToLower(text[1]), vmodel.Offset);
            if (vmodel.Base == ValueModel.Bases.NULL)
                return text;
            int dot = text.IndexOf('.');
            if (dot > 0 && !vmodel.IsConstant)
                return string.Format("_wbit({0}Word[{1}],{2})", ValueModel.NameOfBases[(int)vmodel.Base], vmodel.Offset,
                    int.Parse(text.Substring(dot + 1), NumberStyles.HexNumber));
            Match m = kgroupregex.Match(text);
            if (m.Success)
            {
                ValueModel bits = new ValueModel(null, null);
                bits.Assert(text.Substring(2));
                return string.Format("_kbits(&{0},{1})", FuncBlockHelper.ToValue(bits), int.Parse(m.Groups[1].Value) * 4);
            }
            return FuncBlockHelper.ToValue(vmodel);
        }

        /// <summary>
        /// The C statement that stores rhs into the operand lhs (as ToCValue writes it).
        /// </summary>
        public static string ToCAssign(string lhs, string rhs)
        {
            if (lhs.StartsWith("_kbits(") || lhs.StartsWith("_wbit("))
                return string.Format("_set{0}, {1});", lhs.Substring(1, lhs.Length - 2), rhs);
            return string.Format("{0} = {1};", lhs, rhs);
        }

        /// <summary>
        /// The unit format an instruction is written in: its own, or that of the LD form of an
        /// AND/OR variant (ANDI is LDI, ORW= is LDW=, ACALL is LDCALL).
        /// </summary>
        private static LadderUnitFormat _FormatOf(string name)
        {
            LadderUnitModel.Types type;
            if (LadderUnitModel.TypeOfNames.TryGetValue(name, out type))
                return LadderUnitModel.Formats[(int)type];
            Match m = variantregex.Match(name);
            if (m.Success && LadderUnitModel.TypeOfNames.TryGetValue("LD" + m.Groups[1].Value, out type))
                return LadderUnitModel.Formats[(int)type];
            return null;
        }

        /// <summary>
        /// Rewrites the operands of an instruction as C: from its unit when it has one, else from
        /// its own text, read in the formats of its mnemonic. Text that is no operand of the
        /// mnemonic (already C, a name, a number) is kept.
        /// </summary>
        private static void _ToCArgs(PLCInstruction inst)
        {
            if (inst.ProtoType != null)
            {
                for (int i = 0; i < inst.ProtoType.Children.Count; i++)
                    inst[i + 1] = ToCValue(inst.ProtoType.Children[i]);
                return;
            }
            LadderUnitFormat format = _FormatOf(inst[0]);
            for (int i = 1; i < inst.Count; i++)
            {
                ValueModel vmodel = new ValueModel(null, format != null && i <= format.Formats.Count ? format.Formats[i - 1] : null);
                if (vmodel.Assert(inst[i]) == null && (vmodel.Format != null || vmodel.IsConstant))
                    inst[i] = ToCValue(vmodel);
            }
        }

        private static string _CType(ValueModel.Types type)
        {
            switch (type)
            {
                case ValueModel.Types.BOOL: return "int8_t";
                case ValueModel.Types.DWORD: return "int32_t";
                case ValueModel.Types.UDWORD: return "uint32_t";
                case ValueModel.Types.UWORD: return "uint16_t";
                case ValueModel.Types.FLOAT: return "float";
                case ValueModel.Types.REALTIME: return "RTC_Info";
                case ValueModel.Types.WEEKTIME: return "RTC_WeekInfo";
                case ValueModel.Types.CLOCKTIME: return "RTC_ClockInfo";
                case ValueModel.Types.CALENDAR: return "RTC_CalendarInfo";
                default: return "int16_t";
            }
        }

        /// <summary>
        /// A pointer of the given C type to an operand; a constant or a computed value is passed
        /// in a compound literal, an empty operand as a null pointer.
        /// </summary>
        private static string _Pointer(string expr, string ctype)
        {
            if (expr.Length == 0)
                return string.Format("({0}*)0", ctype);
            if (char.IsDigit(expr[0]) || expr[0] == '-' || expr[0] == '+' || expr[0] == '.'
             || expr.StartsWith("_kbits(") || expr.StartsWith("_wbit("))
                return string.Format("(({0}[]){{{1}}})", ctype, expr);
            return string.Format("(({0}*)&({1}))", ctype, expr);
        }

        /// <summary>
        /// The fields of a constant time, as its RTC_ type lists them. In BCD mode the decimal
        /// digits are printed behind 0x, so the controller reads 23 as 0x23.
        /// </summary>
        private static string _ConstTime(TimeModel val, bool bcd)
        {
            int[] fields;
            switch (val.Type)
            {
                case ValueModel.Types.REALTIME: fields = new[] { val.Year, val.Month, val.Day, val.Hour, val.Minute, val.Second, 0, val.Weekday }; break;
                case ValueModel.Types.WEEKTIME: fields = new[] { val.Hour, val.Minute, val.Second, 0, val.Weekday }; break;
                case ValueModel.Types.CLOCKTIME: fields = new[] { val.Hour, val.Minute, val.Second }; break;
                default: fields = new[] { val.Year, val.Month, val.Day }; break;
            }
            return string.Join(", ", fields.Select(f => (bcd ? "0x" : "") + f));
        }

        /// <summary>
        /// The _global slot of an instruction, as the runtime takes it.
        /// </summary>
        private static string _Slot(int addr)
        {
            return string.Format("(D_WORD)(&_global[{0}])", addr);
        }

        #endregion

        #region Plain C of the data instructions

        /// <summary>
        /// C of the data instructions that are plain C, run while the condition holds. {n} is
        /// operand n, {&amp;n} a pointer to it; a statement "n=expr" stores into operand n.
        /// </summary>
        private static readonly Dictionary<string, string> templates = new Dictionary<string, string>
        {
            { "WTOD", "2={1}" }, { "DTOW", "2=(int16_t)({1})" }, { "DTOF", "2=(float)({1})" }, { "WTOF", "2=(float)({1})" },
            { "FTOW", "2=(int16_t)({1})" }, { "ROUND", "2=(int32_t)roundf({1})" }, { "TRUNC", "2=(int32_t)({1})" },
            { "BIN", "2=(int16_t)_bin({1})" }, { "BCD", "2=(int16_t)_bcd({1})" }, { "BIND", "2=_bin({1})" }, { "BCDD", "2=_bcd({1})" },
            { "INVW", "2=~({1})" }, { "INVD", "2=~({1})" },
            { "ANDW", "3=({1})&({2})" }, { "ANDD", "3=({1})&({2})" }, { "ORW", "3=({1})|({2})" }, { "ORD", "3=({1})|({2})" },
            { "XORW", "3=({1})^({2})" }, { "XORD", "3=({1})^({2})" },
            { "MOV", "2={1}" }, { "MOVD", "2={1}" }, { "MOVF", "2={1}" },
            { "MVBLK", "for (_iter = 0; _iter < ({3}); _iter++) {&2}[_iter] = {&1}[_iter]" },
            { "MVDBLK", "for (_iter = 0; _iter < ({3}); _iter++) {&2}[_iter] = {&1}[_iter]" },
            { "FMOV", "for (_iter = 0; _iter < ({2}); _iter++) {&3}[_iter] = {1}" },
            { "FMOVD", "for (_iter = 0; _iter < ({2}); _iter++) {&3}[_iter] = {1}" },
            { "ADD", "3=({1})+({2})" }, { "ADDD", "3=({1})+({2})" }, { "ADDF", "3=({1})+({2})" },
            { "SUB", "3=({1})-({2})" }, { "SUBD", "3=({1})-({2})" }, { "SUBF", "3=({1})-({2})" },
            { "MUL", "3=(int32_t)({1})*({2})" }, { "MULW", "3=({1})*({2})" }, { "MULD", "3=({1})*({2})" }, { "MULF", "3=({1})*({2})" },
            { "DIV", "if (({2}) != 0) { ((int16_t*){&3})[0] = ({1})/({2}); ((int16_t*){&3})[1] = ({1})%({2}); }" },
            { "DIVW", "3=({2}) != 0 ? ({1})/({2}) : ({3})" }, { "DIVD", "3=({2}) != 0 ? ({1})/({2}) : ({3})" }, { "DIVF", "3=({1})/({2})" },
            { "MOD", "3=({2}) != 0 ? ({1})%({2}) : ({3})" }, { "MODD", "3=({2}) != 0 ? ({1})%({2}) : ({3})" },
            { "INC", "2=({1})+1" }, { "INCD", "2=({1})+1" }, { "DEC", "2=({1})-1" }, { "DECD", "2=({1})-1" },
            { "NEG", "2=-({1})" }, { "NEGD", "2=-({1})" }, { "NEGF", "2=-({1})" },
            { "ABS", "2=({1}) < 0 ? -({1}) : ({1})" }, { "ABSD", "2=({1}) < 0 ? -({1}) : ({1})" }, { "ABSF", "2=fabsf({1})" },
            { "SQRT", "2=sqrtf({1})" }, { "SQR", "2=(int16_t)sqrtf((float)({1}))" }, { "SIN", "2=sinf({1})" }, { "COS", "2=cosf({1})" },
            { "TAN", "2=tanf({1})" }, { "ASIN", "2=asinf({1})" }, { "ACOS", "2=acosf({1})" }, { "ATAN", "2=atanf({1})" },
            { "LN", "2=logf({1})" }, { "LOG", "2=log10f({1})" }, { "EXP", "2=expf({1})" }, { "POW", "3=powf({1}, {2})" },
            { "RAD", "2=({1})*0.017453293f" }, { "DEG", "2=({1})*57.29578f" },
            { "SHL", "3=({1})<<({2})" }, { "SHLD", "3=({1})<<({2})" },
            { "SHR", "3=(int16_t)((uint16_t)({1})>>({2}))" }, { "SHRD", "3=(int32_t)((uint32_t)({1})>>({2}))" },
            { "ROL", "3=(int16_t)(((uint16_t)({1})<<(({2})&15))|((uint16_t)({1})>>((16-(({2})&15))&15)))" },
            { "ROLD", "3=(int32_t)(((uint32_t)({1})<<(({2})&31))|((uint32_t)({1})>>((32-(({2})&31))&31)))" },
            { "ROR", "3=(int16_t)(((uint16_t)({1})>>(({2})&15))|((uint16_t)({1})<<((16-(({2})&15))&15)))" },
            { "RORD", "3=(int32_t)(((uint32_t)({1})>>(({2})&31))|((uint32_t)({1})<<((32-(({2})&31))&31)))" },
            { "GRY", "2=(int16_t)((uint16_t)({1})^((uint16_t)({1})>>1))" }, { "GRYD", "2=(int32_t)((uint32_t)({1})^((uint32_t)({1})>>1))" },
            { "SWAP", "1=(int16_t)(((uint16_t)({1})<<8)|((uint16_t)({1})>>8))" },
            { "CMP", "{&3}[0] = ({1}) > ({2}); {&3}[1] = ({1}) == ({2}); {&3}[2] = ({1}) < ({2})" },
            { "CMPD", "{&3}[0] = ({1}) > ({2}); {&3}[1] = ({1}) == ({2}); {&3}[2] = ({1}) < ({2})" },
            { "CMPF", "{&3}[0] = ({1}) > ({2}); {&3}[1] = ({1}) == ({2}); {&3}[2] = ({1}) < ({2})" },
            { "ZCP", "{&4}[0] = ({3}) < ({1}); {&4}[1] = ({3}) >= ({1}) && ({3}) <= ({2}); {&4}[2] = ({3}) > ({2})" },
            { "ZCPD", "{&4}[0] = ({3}) < ({1}); {&4}[1] = ({3}) >= ({1}) && ({3}) <= ({2}); {&4}[2] = ({3}) > ({2})" },
            { "ZCPF", "{&4}[0] = ({3}) < ({1}); {&4}[1] = ({3}) >= ({1}) && ({3}) <= ({2}); {&4}[2] = ({3}) > ({2})" },
            { "LIMIT", "4=({3}) < ({1}) ? ({1}) : (({3}) > ({2}) ? ({2}) : ({3}))" },
            { "LIMITD", "4=({3}) < ({1}) ? ({1}) : (({3}) > ({2}) ? ({2}) : ({3}))" },
            { "LIMITF", "4=({3}) < ({1}) ? ({1}) : (({3}) > ({2}) ? ({2}) : ({3}))" },
            { "BAND", "4=({3}) < ({1}) ? ({3})-({1}) : (({3}) > ({2}) ? ({3})-({2}) : 0)" },
            { "BANDD", "4=({3}) < ({1}) ? ({3})-({1}) : (({3}) > ({2}) ? ({3})-({2}) : 0)" },
            { "BANDF", "4=({3}) < ({1}) ? ({3})-({1}) : (({3}) > ({2}) ? ({3})-({2}) : 0)" },
            { "ZONE", "4=({3}) < 0 ? ({3})+({1}) : (({3}) > 0 ? ({3})+({2}) : 0)" },
            { "ZONED", "4=({3}) < 0 ? ({3})+({1}) : (({3}) > 0 ? ({3})+({2}) : 0)" },
            { "ZONEF", "4=({3}) < 0 ? ({3})+({1}) : (({3}) > 0 ? ({3})+({2}) : 0)" },
            { "XCH", "_tw = {1}; 1={2}; 2=_tw" }, { "XCHD", "_td = {1}; 1={2}; 2=_td" }, { "XCHF", "_tf = {1}; 1={2}; 2=_tf" },
        };

        private static readonly Regex placeregex = new Regex(@"\{(&?)(\d)\}", RegexOptions.Compiled);
        private static readonly Regex storeregex = new Regex(@"^(\d)=(?!=)(.*)$", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// The statements of a template for one instruction.
        /// </summary>
        private static string _Template(string template, PLCInstruction inst, LadderUnitFormat format)
        {
            string text = placeregex.Replace(template, m =>
            {
                int n = int.Parse(m.Groups[2].Value);
                if (m.Groups[1].Value.Length == 0) return inst[n];
                return _Pointer(inst[n], _CType(format.Formats[n - 1].Type));
            });
            StringBuilder result = new StringBuilder();
            int depth = 0, from = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ';';
                if (c == '(' || c == '{') depth++;
                else if (c == ')' || c == '}') depth--;
                else if (c == ';' && depth == 0)
                {
                    string stmt = text.Substring(from, i - from).Trim();
                    from = i + 1;
                    if (stmt.Length == 0) continue;
                    Match m = storeregex.Match(stmt);
                    result.Append(m.Success ? ToCAssign(inst[int.Parse(m.Groups[1].Value)], m.Groups[2].Value) : stmt + ";");
                    result.Append("\n");
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// The runtime call of an instruction: _name(en, operand pointers...).
        /// </summary>
        private static string _LibCall(string name, PLCInstruction inst, LadderUnitFormat format, string cond)
        {
            StringBuilder call = new StringBuilder();
            call.AppendFormat("_{0}({1}", name.ToLower(), cond);
            for (int i = 0; i < format.Formats.Count; i++)
                call.Append(", ").Append(_Pointer(inst[i + 1], _CType(format.Formats[i].Type)));
            return call.Append(");\n").ToString();
        }

        #endregion

        #region Instructions

        /// <summary>
        /// The C of one instruction. In simulation each instruction of a ladder unit first tells
        /// the simulator where it stands (_bpcheck), so it can stop there at a breakpoint.
        /// </summary>
        private static void InstToCCode(StreamWriter sw, PLCInstruction inst, bool simumode)
        {
            string name = inst[0];
            LadderUnitModel unit = inst.ProtoType;
            if (inst.Diagram != null) diagram = inst.Diagram;
            if (simumode && unit != null)
                sw.Write("_bpcheck({0});\n", debugindex++);
            // A run of outputs shares the condition on the top of the stack; the first rising-edge
            // output of the run takes the edge of it into _edge, in the slot _InstToCCode left
            // just below its own (GlobalAddr - 1).
            string cond = _Top();
            if (unit != null && (unit.Shape == LadderUnitModel.Shapes.Output || unit.Shape == LadderUnitModel.Shapes.OutputRect))
            {
                if (!isoutputting) lastbasecond = cond;
                isoutputting = true;
                if (unit.IsRisingEdge && !hasrisingedge)
                {
                    hasrisingedge = true;
                    risingedgeglobalindex = inst.GlobalAddr - 1;
                    sw.Write("_edge = {0} && !_global[{1}];\n_global[{1}] = {0};\n", lastbasecond, risingedgeglobalindex);
                }
                cond = unit.IsRisingEdge ? "_edge" : lastbasecond;
            }
            else
            {
                isoutputting = false;
                hasrisingedge = false;
            }
            if (_ContactToCCode(sw, inst, name))
                return;
            if (_OutputToCCode(sw, inst, name, cond, simumode))
                return;
            if (_ControlToCCode(sw, inst, name, cond, simumode))
                return;
            LadderUnitFormat format = _FormatOf(name);
            if (format == null || format.Shape == LadderUnitModel.Shapes.HLine || format.Shape == LadderUnitModel.Shapes.Special)
                return;
            string template;
            if (templates.TryGetValue(name, out template))
                sw.Write("if ({0}) {{\n{1}}}\n", cond, _Template(template, inst, format));
            else
                sw.Write(_LibCall(name, inst, format, cond));
        }

        /// <summary>
        /// Contacts and the stack: LD pushes a result, AND/OR combine into the top, ANDB/ORB/XORB
        /// combine the two top entries, POP drops one, MPS/MRD/MPP keep a copy of the top.
        /// </summary>
        private static bool _ContactToCCode(StreamWriter sw, PLCInstruction inst, string name)
        {
            string op = _IsLoad(name) ? null : name.StartsWith("OR") ? "||" : "&&";
            int slot = inst.GlobalAddr;
            string x = inst[1];
            string value;
            Match m = compareregex.Match(name);
            if (m.Success)
            {
                string cop = m.Groups[2].Value == "=" ? "==" : m.Groups[2].Value == "<>" ? "!=" : m.Groups[2].Value;
                value = string.Format("({0}) {1} ({2})", inst[1], cop, inst[2]);
            }
            else
            {
                switch (name)
                {
                    case "LD": case "AND": case "OR":
                    case "LDIM": case "ANDIM": case "ORIM":
                        value = x;
                        break;
                    case "LDI": case "ANDI": case "ORI":
                    case "LDIIM": case "ANDIIM": case "ORIIM":
                        value = "!" + x;
                        break;
                    case "LDP": case "ANDP": case "ORP":
                    case "LDPB": case "ANDPB": case "ORPB":
                        value = string.Format("{0} && !_global[{1}]", x, slot);
                        break;
                    case "LDF": case "ANDF": case "ORF":
                    case "LDFB": case "ANDFB": case "ORFB":
                        value = string.Format("!{0} && _global[{1}]", x, slot);
                        break;
                    case "WON": value = string.Format("_wbit({0},{1})", x, inst[2]); break;
                    case "WOF": value = string.Format("!_wbit({0},{1})", x, inst[2]); break;
                    case "WUE": x = string.Format("_wbit({0},{1})", x, inst[2]); value = string.Format("{0} && !_global[{1}]", x, slot); break;
                    case "WDE": x = string.Format("_wbit({0},{1})", x, inst[2]); value = string.Format("!{0} && _global[{1}]", x, slot); break;
                    // The routine as a contact conducts when it left through RET.
                    case "LDCALL": case "ACALL": case "ORCALL":
                        value = string.Format("(_callret = 0, {0}(), _callret)", x);
                        break;
                    case "LDCALLM": case "ACALLM": case "ORCALLM":
                        value = string.Format("{0}()", x);
                        break;
                    case "EXPRB":
                        int eslot = slot;
                        value = _ExprToC((inst.ProtoType as EXPRModel)?.Expr?.Tree, ref eslot);
                        break;
                    // INV, MEP and MEF act on the result so far; their LD and OR forms act on the
                    // left rail, which is always on.
                    case "A2": case "LDINV": value = name == "A2" ? "1" : "0"; break;
                    case "ORINV": return true;
                    case "LDMEP": case "ORMEP":
                        value = string.Format("!_global[{0}]", slot);
                        x = "1";
                        break;
                    case "LDMEF": case "ORMEF":
                        value = "0";
                        x = "1";
                        break;
                    case "INV":
                        sw.Write("{0} = !{0};\n", _Top());
                        return true;
                    case "MEP":
                        sw.Write("if ({0}) {{ {0} = !_global[{1}]; _global[{1}] = 1; }} else _global[{1}] = 0;\n", _Top(), slot);
                        return true;
                    case "MEF":
                        sw.Write("if (!{0}) {{ {0} = _global[{1}]; _global[{1}] = 0; }} else {{ {0} = 0; _global[{1}] = 1; }}\n", _Top(), slot);
                        return true;
                    case "ANDB": case "ORB": case "XORB":
                        if (stackTop < 2) return true;
                        stackTop--;
                        sw.Write(name == "XORB" ? "_stack_{0} = !_stack_{0} != !_stack_{1};\n" : "_stack_{0} = _stack_{0} {2} _stack_{1};\n",
                            stackTop - 1, stackTop, name == "ANDB" ? "&&" : "||");
                        return true;
                    case "POP":
                        if (stackTop > 0) stackTop--;
                        return true;
                    case "MPS":
                        sw.Write("_mstack_{0} = {1};\n", mstackTop++, _Top());
                        return true;
                    case "MRD":
                        if (mstackTop > 0 && stackTop > 0) sw.Write("{0} = _mstack_{1};\n", _Top(), mstackTop - 1);
                        return true;
                    case "MPP":
                        if (mstackTop > 0 && stackTop > 0) sw.Write("{0} = _mstack_{1};\n", _Top(), mstackTop - 1);
                        if (mstackTop > 0) mstackTop--;
                        return true;
                    default:
                        return false;
                }
            }
            if (op == null) _Push(sw, value);
            else _Combine(sw, op, value);
            switch (name)
            {
                case "LDP": case "ANDP": case "ORP": case "LDPB": case "ANDPB": case "ORPB":
                case "LDF": case "ANDF": case "ORF": case "LDFB": case "ANDFB": case "ORFB":
                case "WUE": case "WDE": case "LDMEP": case "ORMEP": case "LDMEF": case "ORMEF":
                    sw.Write("_global[{0}] = {1};\n", slot, x);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Coils, timers and counters.
        /// </summary>
        private static bool _OutputToCCode(StreamWriter sw, PLCInstruction inst, string name, string cond, bool simumode)
        {
            string x = inst[1];
            int slot = inst.GlobalAddr;
            switch (name)
            {
                case "OUT": case "OUTIM":
                    sw.Write("{0}\n", ToCAssign(x, cond));
                    if (stlid >= 0) stlouts.Add(x);
                    return true;
                case "SET": case "SETIM": case "RST": case "RSTIM":
                    bool set = name.StartsWith("SET");
                    string n = inst[2].Length > 0 ? inst[2] : "1";
                    sw.Write("if ({0}) {{\n", cond);
                    if (set && stlid >= 0 && x.StartsWith("SBit["))
                    {
                        // A step set inside a step block is a transfer: the block's own step is
                        // reset when the next scan starts.
                        sw.Write("for (_iter = 0; _iter < ({0}); _iter++) (&{1})[_iter] = 1;\n", n, x);
                        _ResetStep(sw, stlid);
                    }
                    else if (n == "1" || x.StartsWith("_"))
                        _SetOrReset(sw, x, set, "");
                    else
                    {
                        sw.Write("for (_iter = 0; _iter < ({0}); _iter++) {{\n", n);
                        _SetOrReset(sw, x, set, "[_iter]");
                        sw.Write("}\n");
                    }
                    sw.Write("}\n");
                    return true;
                case "ALT":
                    sw.Write("if ({0}) {1}\n", cond, ToCAssign(x, "!" + x));
                    return true;
                case "ALTP":
                    sw.Write("if ({0} && !_global[{1}]) {2}\n_global[{1}] = {0};\n", cond, slot, ToCAssign(x, "!" + x));
                    return true;
                // The action on the right rail, which A2 branches off again, has no C of its own.
                case "A":
                    return true;
                case "PLS":
                    sw.Write("{0}\n_global[{1}] = {2};\n", ToCAssign(x, string.Format("{0} && !_global[{1}]", cond, slot)), slot, cond);
                    return true;
                case "PLF":
                    sw.Write("{0}\n_global[{1}] = {2};\n", ToCAssign(x, string.Format("!{0} && _global[{1}]", cond, slot)), slot, cond);
                    return true;
                // In simulation a timer keeps its start time in four _global slots; the download
                // runtime keeps its own.
                case "TON": case "TOF": case "TONR":
                    sw.Write("_{0}({1}, {2}, {3}, {4});\n", name.ToLower(), cond, x, inst[2], simumode ? _Slot(slot) : "0");
                    return true;
                case "ANS":
                    sw.Write("_ton({0}, {1}, {2}, {3});\n", cond, x, inst[2], simumode ? _Slot(slot) : "0");
                    sw.Write("if ({0}) {1}\n", _BitOfValue(x), ToCAssign(inst[3], "1"));
                    return true;
                case "CTU":
                    sw.Write("if ({0} && !_global[{1}] && {2} < ({3})) {2} = {2} + 1;\n", cond, slot, x, inst[2]);
                    sw.Write("_global[{0}] = {1};\n{2} = {3} >= ({4});\n", slot, cond, _BitOfValue(x), x, inst[2]);
                    return true;
                case "CTD":
                    // CRST puts a down counter back to its preset, kept in _ctd_n.
                    if (inst.ProtoType != null && ctds.ContainsKey(inst.ProtoType.Children[0].Offset))
                        sw.Write("_ctd_{0} = {1};\n", inst.ProtoType.Children[0].Offset, inst[2]);
                    sw.Write("if ({0} && !_global[{1}] && {2} > 0) {2} = {2} - 1;\n", cond, slot, x);
                    sw.Write("_global[{0}] = {1};\n{2} = {3} <= 0;\n", slot, cond, _BitOfValue(x), x);
                    return true;
                case "CTUD":
                    sw.Write("_ctud({0} && !_global[{1}], {2}, {3}, {4});\n_global[{1}] = {0};\n",
                        cond, slot, _Pointer(x, "int16_t"), inst[2], _Pointer(_BitOfValue(x), "int8_t"));
                    return true;
                case "STMR":
                    sw.Write("_stmr({0}, {1}, {2}, {3}, {4});\n", cond, _Pointer(x, "int16_t"), inst[2], _Pointer(inst[3], "int8_t"), _Slot(slot));
                    return true;
                case "TTMR":
                    sw.Write("_ttmr({0}, {1}, {2}, &_global16[{3}]);\n", cond, _Pointer(x, "int16_t"), inst[2], global16Count++);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets or resets one bit (index "") or the bit at _iter; a timer or counter bit takes its
        /// value with it.
        /// </summary>
        private static void _SetOrReset(StreamWriter sw, string x, bool set, string index)
        {
            string target = index.Length > 0 ? string.Format("(&{0}){1}", x, index) : x;
            sw.Write("{0}\n", index.Length > 0 ? string.Format("{0} = {1};", target, set ? 1 : 0) : ToCAssign(target, set ? "1" : "0"));
            string value = set ? null : _ValueOfBit(x);
            if (value != null)
                sw.Write("{0} = 0;\n", index.Length > 0 ? string.Format("(&{0}){1}", value, index) : value);
        }

        /// <summary>
        /// The bit of a timer or counter value: TVWord[3] is TBit[3], CVDoubleWord[5] is CBit[205].
        /// </summary>
        private static string _BitOfValue(string value)
        {
            Match m = tcvalueregex.Match(value);
            if (!m.Success) return value;
            if (m.Groups[1].Success) return string.Format("{0}Bit[{1}]", m.Groups[1].Value[0], m.Groups[2].Value);
            if (m.Groups[3].Success) return string.Format("CBit[{0}{1}]", int.Parse(m.Groups[3].Value) + 200, m.Groups[4].Value);
            return string.Format("CBit[{0}{1}]", int.Parse(m.Groups[5].Value) + 200, m.Groups[6].Value);
        }

        /// <summary>
        /// The value of a timer or counter bit, null for other bits.
        /// </summary>
        private static string _ValueOfBit(string bit)
        {
            Match m = tcbitregex.Match(bit);
            if (!m.Success) return null;
            int n = int.Parse(m.Groups[2].Value);
            if (m.Groups[1].Value == "T") return string.Format("TVWord[{0}{1}]", n, m.Groups[3].Value);
            if (n < 200) return string.Format("CVWord[{0}{1}]", n, m.Groups[3].Value);
            return string.Format("CVDoubleWord[{0}{1}]", n - 200, m.Groups[3].Value);
        }

        /// <summary>
        /// Marks step sid to be reset when the next scan starts (RunLadder applies _stlrst).
        /// </summary>
        private static void _ResetStep(StreamWriter sw, int sid)
        {
            sw.Write("_stlrst[{0}] |= (int32_t)0x{1:X8}u;\n", sid >> 5, 1u << (sid & 31));
        }

        /// <summary>
        /// Steps, loops, jumps, calls, master control and interrupts.
        /// </summary>
        private static bool _ControlToCCode(StreamWriter sw, PLCInstruction inst, string name, string cond, bool simumode)
        {
            string x = inst[1];
            int slot = inst.GlobalAddr;
            switch (name)
            {
                case "STL":
                    int sid;
                    if (!int.TryParse(inst[2], out sid))
                        sid = inst.ProtoType?.Children[0].Offset ?? 0;
                    stlid = sid;
                    stlinst = inst;
                    stlouts.Clear();
                    sw.Write("if ({0}) {{\n", x);
                    return true;
                case "STLE":
                    sw.Write("}\n");
                    // The coils of a step go off once when the step is left; its slot holds
                    // whether the step was active in the scan before.
                    if (stlinst != null)
                    {
                        if (stlouts.Count > 0)
                        {
                            sw.Write("if (_global[{0}] && !{1}) {{\n", stlinst.GlobalAddr, stlinst[1]);
                            foreach (string o in stlouts.Distinct()) sw.Write("{0}\n", ToCAssign(o, "0"));
                            sw.Write("}\n");
                        }
                        sw.Write("_global[{0}] = {1};\n", stlinst.GlobalAddr, stlinst[1]);
                    }
                    stlid = -1;
                    stlinst = null;
                    stlouts.Clear();
                    return true;
                case "ST":
                    sw.Write("if ({0}) {{\n{1}\n", cond, ToCAssign(x, "1"));
                    if (stlid >= 0) _ResetStep(sw, stlid);
                    sw.Write("}\n");
                    return true;
                case "SFC":
                    _SFCToCCode(sw, inst, simumode);
                    return true;
                case "IST":
                    sw.Write("if ({0} && !_ist_last) {{\nIST_ClearState();\nIST_ClearOutput();\n}}\n_ist_last = {0};\n", cond);
                    return true;
                case "FOR":
                    sw.Write("for (_for_{0} = 0; _for_{0} < ({1}); _for_{0}++) {{\n", forTop++, x);
                    return true;
                case "NEXT":
                    if (forTop > 0)
                    {
                        forTop--;
                        sw.Write("}\n");
                    }
                    return true;
                case "BREAK":
                    sw.Write("if ({0}) break;\n", cond);
                    return true;
                case "JMP":
                    sw.Write("if ({0}) goto _lbl_{1};\n", cond, x.Replace('-', 'n'));
                    return true;
                case "LBL":
                    sw.Write("_lbl_{0}:;\n", x.Replace('-', 'n'));
                    return true;
                case "CALL":
                    CALLModel call = inst.ProtoType as CALLModel;
                    if (call?.Called != null)
                        sw.Write("if ({0}) {{\n{1}{2}}}\n", cond, call.Called.ToCInput(call), call.Called.ToCOutput(call, simumode));
                    else
                        sw.Write("if ({0}) {1}();\n", cond, x);
                    return true;
                // A function of a function block takes each operand by address.
                case "CALLM":
                    sw.Write("if ({0}) {1}({2});\n", cond, x, string.Join(", ", inst.ProtoType?.Children.Skip(1)
                        .Select((v, i) => _Pointer(inst[i + 2], _CType(v.Type))) ?? new string[0]));
                    return true;
                case "RET":
                    // A routine leaves the simulator's call record on its way out, RunLadder has none.
                    bool leave = simumode && diagram != null && !diagram.IsMainLadder;
                    sw.Write("if ({0}) {{\n_callret = 1;\n{1}return;\n}}\n", cond, leave ? "callleave();\n" : "");
                    return true;
                // MC n opens a block that runs while its condition holds; MCR n closes it with the
                // blocks of the levels opened within it.
                case "MC":
                    int level;
                    int.TryParse(x, out level);
                    sw.Write("_global[{0}] = {1};\n{2}\nif (_global[{0}]) {{\n", slot, cond, ToCAssign(inst[2], cond));
                    mclevels.Push(level);
                    mc_count = mclevels.Count;
                    return true;
                case "MCR":
                    int.TryParse(x, out level);
                    while (mclevels.Count > 0 && mclevels.Peek() >= level)
                    {
                        mclevels.Pop();
                        sw.Write("}\n");
                    }
                    mc_count = mclevels.Count;
                    return true;
                // In simulation an interrupt instruction acts on the rising edge of its
                // condition, kept in its slot.
                case "ATCH": case "DTCH": case "EI": case "DI":
                    string args = name == "ATCH" ? string.Format("{0}, {1}", inst[2], x) : name == "DTCH" ? x : "";
                    if (simumode)
                        sw.Write("if ({0} && !_global[{1}]) _{2}({3});\n_global[{1}] = {0};\n", cond, slot, name.ToLower(), args);
                    else
                        sw.Write("if ({0}) _{1}({2});\n", cond, name.ToLower(), args);
                    return true;
                case "EXPR": case "EXPRD": case "EXPRF":
                    int eslot = slot;
                    string expr = _ExprToC((inst.ProtoType as EXPRModel)?.Expr?.Tree, ref eslot);
                    sw.Write("if ({0}) {1}\n", cond, ToCAssign(inst[2], expr));
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Expressions and SFC

        /// <summary>
        /// The C of an expression tree (EXPR units, SFC conditions); each MEP/MEF takes the next
        /// _global slot from slot. A missing tree is false.
        /// </summary>
        private static string _ExprToC(SFCExprTree tree, ref int slot)
        {
            if (tree == null)
                return "0";
            if (tree.IsAtomics())
            {
                if (tree.Value != null)
                    return ToCValue(tree.Value);
                ValueModel constant = new ValueModel(null, null);
                return constant.Assert(tree.Atomics) == null && constant.IsConstant ? ToCValue(constant) : "0";
            }
            if (tree.OpLoc == SFCExprOperLocation.PREFIX)
            {
                string child = _ExprToC(tree.Children.FirstOrDefault(), ref slot);
                switch (tree.Operator)
                {
                    case SFCExprOper.NOT: return string.Format("!({0})", child);
                    case SFCExprOper.SUB: return string.Format("-({0})", child);
                    case SFCExprOper.MEP: return string.Format("_mep(_global[{0}], {1})", slot++, child);
                    case SFCExprOper.MEF: return string.Format("_mef(_global[{0}], {1})", slot++, child);
                    default: return child;
                }
            }
            string result = null;
            for (int i = 0; i < tree.Children.Count; i++)
            {
                string child = _ExprToC(tree.Children[i], ref slot);
                if (i == 0)
                {
                    result = string.Format("({0})", child);
                    continue;
                }
                SFCExprOper oper = i - 1 < tree.Opers.Count ? tree.Opers[i - 1] : tree.Operator;
                switch (oper)
                {
                    case SFCExprOper.XOR: result = string.Format("(!{0} != !({1}))", result, child); break;
                    default: result = string.Format("({0} {1} ({2}))", result, _COperator(oper), child); break;
                }
            }
            return result ?? "0";
        }

        private static string _COperator(SFCExprOper oper)
        {
            switch (oper)
            {
                case SFCExprOper.AND: return "&&";
                case SFCExprOper.OR: return "||";
                case SFCExprOper.EQUAL: return "==";
                case SFCExprOper.NOT_EQUAL: return "!=";
                case SFCExprOper.SMALL: return "<";
                case SFCExprOper.SMALL_EQUAL: return "<=";
                case SFCExprOper.GREATER: return ">";
                case SFCExprOper.GREATER_EQUAL: return ">=";
                case SFCExprOper.ADD: return "+";
                case SFCExprOper.SUB: return "-";
                case SFCExprOper.MUL: return "*";
                case SFCExprOper.DIV: return "/";
                default: return "&&";
            }
        }

        /// <summary>
        /// The C of the chart unit an SFC instruction marks, inside the block of its step: a step
        /// runs its outputs, a transition or branch moves on from its step, a merge moves on from
        /// all the steps it joins. Slots come from globalCount, in the amounts _SFCStart counted.
        /// </summary>
        private static void _SFCToCCode(StreamWriter sw, PLCInstruction inst, bool simumode)
        {
            SFCLadderModel ladder = inst.Diagram?.SFCLadder;
            int x, y;
            if (ladder == null || !int.TryParse(inst[1], out x) || !int.TryParse(inst[2], out y))
                return;
            // An or-merge is marked at its own first column, which may not be where the merge sits.
            SFCUnitModel unit = ladder.GetChild(x, y);
            if (unit == null || unit is SFCMergeModel)
                unit = ladder.Children.OfType<SFCMergeModel>().FirstOrDefault(mg => mg.Y == y && mg.Children.Any(o => o.XStart == x)) ?? unit;
            if (unit == null)
                return;
            switch (unit.Type)
            {
                case SFCUnitModel.Types.Transform:
                    SFCTransformModel trans = (SFCTransformModel)unit;
                    _SFCMove(sw, trans.Expr, new[] { trans.Down }, new[] { trans.Up });
                    break;
                case SFCUnitModel.Types.Branch:
                    SFCBranchModel branch = (SFCBranchModel)unit;
                    foreach (SFCOrBranchModel orb in branch.Children)
                        _SFCMove(sw, orb.Expr, orb.Children.Select(a => a.Down), new[] { branch.Up });
                    break;
                case SFCUnitModel.Types.Merge:
                    foreach (SFCOrMergeModel orm in ((SFCMergeModel)unit).Children.Where(o => o.XStart == x))
                        _SFCMove(sw, orm.Expr, new[] { orm.Parent.Down }, orm.Children.Select(a => a.Up));
                    break;
            }
            foreach (SFCUnitOutput output in unit.Outputs)
                _SFCOutputToCCode(sw, inst, output, simumode);
        }

        /// <summary>
        /// When every step in from is active and expr holds, the steps reached from to are set and
        /// those in from are reset when the next scan starts.
        /// </summary>
        private static void _SFCMove(StreamWriter sw, SFCExpression expr, IEnumerable<SFCUnitModel> to, IEnumerable<SFCUnitModel> from)
        {
            List<int> sources = from.OfType<SFCStateModel>().Select(s => s.SID).ToList();
            string cond = _ExprToC(expr?.Tree, ref globalCount);
            foreach (int sid in sources)
                cond = string.Format("SBit[{0}] && {1}", sid, cond);
            sw.Write("if ({0}) {{\n", cond);
            foreach (int sid in to.SelectMany(_SFCSteps))
                sw.Write("SBit[{0}] = 1;\n", sid);
            foreach (int sid in sources)
                _ResetStep(sw, sid);
            sw.Write("}\n");
        }

        /// <summary>
        /// The steps a transition leads to: a step, the step a jump names, or what follows a merge.
        /// </summary>
        private static IEnumerable<int> _SFCSteps(SFCUnitModel unit)
        {
            if (unit is SFCStateModel) return new[] { ((SFCStateModel)unit).SID };
            if (unit is SFCJumpModel) return new[] { ((SFCJumpModel)unit).JID };
            if (unit is SFCMergeModel) return _SFCSteps(((SFCMergeModel)unit).Down);
            return new int[0];
        }

        /// <summary>
        /// One output of a step: its condition goes on the stack and each command is written as
        /// the instruction it names.
        /// </summary>
        private static void _SFCOutputToCCode(StreamWriter sw, PLCInstruction marker, SFCUnitOutput output, bool simumode)
        {
            string cond = output.Condition?.Tree != null && output.Condition.Text.Length > 0
                ? _ExprToC(output.Condition.Tree, ref globalCount) : "1";
            _Push(sw, cond);
            isoutputting = false;
            hasrisingedge = false;
            foreach (var co in output.Outputs)
            {
                PLCInstruction inst = co.Unit != null
                    ? new PLCInstruction(co.Unit.InstName, co.Unit)
                    : new PLCInstruction(string.Join(" ", co.Args));
                inst.Diagram = marker.Diagram;
                inst.Network = marker.Network;
                _ToCArgs(inst);
                // A constant time goes in as its fields, which _Pointer passes in a compound literal.
                LadderUnitFormat format = _FormatOf(inst[0]);
                for (int i = 1; format != null && i < co.Args.Length && i <= format.Formats.Count; i++)
                {
                    TimeModel time = new TimeModel(null, format.Formats[i - 1]);
                    if (!time.IsConstTime) continue;
                    time.Text = co.Args[i];
                    inst[i] = _ConstTime(time, App.IFParent.Project.Params.Other.IsRTCBCD);
                }
                if (co.Unit?.IsRisingEdge == true && !hasrisingedge) globalCount++;
                inst.GlobalAddr = globalCount;
                switch (co.Args[0])
                {
                    case "CTU": case "CTD": case "CTUD": case "MEP": case "MEF": case "ALTP": case "PLS": case "PLF": case "STMR":
                        globalCount++;
                        break;
                    case "TON": case "TOF": case "TONR": case "ANS":
                        if (simumode) globalCount += 4;
                        break;
                    case "ATCH": case "DTCH": case "EI": case "DI":
                        if (simumode) globalCount++;
                        break;
                }
                InstToCCode(sw, inst, simumode);
            }
            stackTop--;
            isoutputting = false;
            hasrisingedge = false;
        }

        #endregion
    }
}
