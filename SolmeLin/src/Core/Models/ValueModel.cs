using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One operand of a ladder unit. Setting Text checks it against the format's patterns (the
    /// first that fits wins) and splits it into Base, Offset, the optional V/Z index (Intra,
    /// IntraOffset) and, for constants, Value. X and Y offsets are octal: Y2777 has offset 1535.
    /// Bad text throws ValueParseException and leaves the operand as it was.
    /// </summary>
    public class ValueModel : IValueModel, IDisposable
    {
        /// <summary>
        /// The numbers index NameOfTypes and are saved as a byte.
        /// </summary>
        public enum Types
        {
            NULL, BOOL, WORD, UWORD, DWORD, UDWORD, FLOAT, HEX, DHEX, DBCD, STRING,
            REALTIME, WEEKTIME, CLOCKTIME, CALENDAR
        }

        /// <summary>
        /// The numbers index NameOfBases; ToString gives the operand prefix.
        /// </summary>
        public enum Bases
        {
            NULL, X, Y, M, S, C, T, D, CV, TV, AI, AO, V, Z, K, H, EXBASE_X, EXBASE_Y, FX2N
        }

        /// <summary>
        /// C type names, which are also the names shown in format details.
        /// </summary>
        public static readonly string[] NameOfTypes = Enum.GetNames(typeof(Types));

        /// <summary>
        /// Address prefixes, which are also the stems of the C arrays (XBit, DWord, ...). The
        /// extension bases print as X1/Y1 followed by three octal digits, so EXBASE_X 8 is X1010.
        /// </summary>
        public static readonly string[] NameOfBases =
        {
            "", "X", "Y", "M", "S", "C", "T", "D", "CV", "TV", "AI", "AO", "V", "Z", "K", "H", "X1", "Y1", "FX2N"
        };

        #region Operand patterns

        private const string Idx = @"(?:[VZ]\d+)?";
        private const string Oct = @"[0-7]+";
        private const string Flt = @"[+-]?(?:\d+\.?\d*|\.\d+)(?:E[+-]?\d+)?";

        private static ValueRegex Pattern(string pattern, params string[] supports)
        {
            return new ValueRegex("^(?:" + pattern + ")$", supports);
        }

        public static readonly ValueRegex VerifyBitRegex1 = Pattern("[XY]" + Oct + Idx + "|[MSCT]\\d+" + Idx, "X", "Y", "M", "S", "C", "T");
        public static readonly ValueRegex VerifyBitRegex2 = Pattern("Y" + Oct + Idx + "|[MS]\\d+" + Idx, "Y", "M", "S");
        public static readonly ValueRegex VerifyBitRegex5 = Pattern("X" + Oct + Idx + "|M\\d+" + Idx, "X", "M");
        public static readonly ValueRegex VerifyBitRegex6 = Pattern("S\\d+" + Idx, "S");
        public static readonly ValueRegex VerifyBitRegex7 = Pattern("Y" + Oct + Idx + "|M\\d+" + Idx, "Y", "M");
        public static readonly ValueRegex VerifyBitRegex9 = Pattern("M\\d+" + Idx, "M");
        public static readonly ValueRegex VerifyWordRegex1 = Pattern("(?:D|AI|AO|V|Z)\\d+" + Idx, "D", "AI", "AO", "V", "Z");
        public static readonly ValueRegex VerifyWordRegex2 = Pattern("(?:D|AO|V|Z)\\d+" + Idx, "D", "AO", "V", "Z");
        public static readonly ValueRegex VerifyWordRegex3 = Pattern("D\\d+" + Idx, "D");
        public static readonly ValueRegex VerifyWordRegex6 = Pattern("D\\d+" + Idx, "D");
        public static readonly ValueRegex VerifyWordRegex7 = Pattern("(?:CV|TV)\\d+" + Idx, "CV", "TV");
        public static readonly ValueRegex VerifyDoubleWordRegex1 = Pattern("D\\d+" + Idx + "|CV2\\d\\d" + Idx, "D", "CV");
        public static readonly ValueRegex VerifyDoubleWordRegex2 = Pattern("D\\d+" + Idx, "D");
        public static readonly ValueRegex DoubleWordRegex = Pattern("(?:D|V|Z)\\d+" + Idx + "|CV2\\d\\d" + Idx, "D", "V", "Z", "CV");
        public static readonly ValueRegex VerifyFloatRegex = Pattern("D\\d+" + Idx, "D");
        public static readonly ValueRegex VerifyFloatRegex1 = Pattern("D\\d+" + Idx, "D");
        public static readonly ValueRegex VerifyIntKValueRegex = Pattern("K[+-]?\\d+", "K");
        public static readonly ValueRegex QuickIntKValueRegex = Pattern("[+-]?\\d+", "K");
        public static readonly ValueRegex VerifyIntHValueRegex = Pattern("H[0-9A-F]+", "H");
        public static readonly ValueRegex VerifyFloatKValueRegex = Pattern("K" + Flt, "K");
        public static readonly ValueRegex QuickFloatKValueRegex = Pattern(Flt, "K");
        public static readonly ValueRegex IntKValueRegex = Pattern("K[+-]?\\d+", "K");
        public static readonly ValueRegex FloatKValueRegex = Pattern("K" + Flt, "K");
        public static readonly ValueRegex WordBitRegex = Pattern("(?:D|V|Z)\\d+\\.[0-9A-F]", "D", "V", "Z");
        public static readonly ValueRegex BitWordRegex = Pattern("K[1-4](?:[XY]" + Oct + "|[MS]\\d+)" + Idx, "X", "Y", "M", "S");
        public static readonly ValueRegex BitWordWriteRegex = Pattern("K[1-4](?:Y" + Oct + "|[MS]\\d+)" + Idx, "Y", "M", "S");
        public static readonly ValueRegex BitDoubleWordRegex = Pattern("K[1-8](?:[XY]" + Oct + "|[MS]\\d+)" + Idx, "X", "Y", "M", "S");
        public static readonly ValueRegex BitDoubleWordWriteRegex = Pattern("K[1-8](?:Y" + Oct + "|[MS]\\d+)" + Idx, "Y", "M", "S");
        public static readonly ValueRegex LocalBitRegex = Pattern("LB\\d+", "LB");
        public static readonly ValueRegex LocalWordRegex = Pattern("LW\\d+", "LW");
        public static readonly ValueRegex LocalDWordRegex = Pattern("LD\\d+", "LD");
        public static readonly ValueRegex LocalFloatRegex = Pattern("LF\\d+", "LF");
        public static readonly ValueRegex AnyNameRegex = Pattern("[A-Z_\\u4e00-\\u9fa5][0-9A-Z_\\u4e00-\\u9fa5]*");

        /// <summary>
        /// Year, month, day, hour, minute, second: 2018-8-9 12:30:00.
        /// </summary>
        public static readonly ValueRegex RealTimeRegex = Pattern("(\\d{1,4})[-/](\\d{1,2})[-/](\\d{1,2})[ T](\\d{1,2}):(\\d{1,2}):(\\d{1,2})");
        /// <summary>
        /// Weekday name with its dot, hour, minute, second: MON. 8:30:00.
        /// </summary>
        public static readonly ValueRegex WeekTimeRegex = Pattern("([A-Z]+\\.?) *(\\d{1,2}):(\\d{1,2}):(\\d{1,2})");
        /// <summary>
        /// Hour, minute, second: 8:30:00.
        /// </summary>
        public static readonly ValueRegex ClockTimeRegex = Pattern("(\\d{1,2}):(\\d{1,2}):(\\d{1,2})");
        /// <summary>
        /// Year, month, day: 2018-8-9.
        /// </summary>
        public static readonly ValueRegex CalendarRegex = Pattern("(\\d{1,4})[-/](\\d{1,2})[-/](\\d{1,2})");

        private static readonly Regex registerform = new Regex(
            @"^(?:K(?<n>[1-8]))?(?<base>CV|TV|AI|AO|X|Y|M|S|C|T|D|V|Z)(?<ofs>\d+)(?:\.(?<bit>[0-9A-F]))?(?:(?<intra>[VZ])(?<iofs>\d+))?$",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex intform = new Regex(@"^K?(?<v>[+-]?\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex floatform = new Regex("^K?(?<v>" + Flt + ")$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex hexform = new Regex(@"^H(?<v>[0-9A-F]+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex localform = new Regex(@"^L[BWDF]\d+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        #endregion

        protected string text;
        protected Bases bas;
        protected int ofs;
        private Bases intra;
        private int intraofs;
        private object value;
        private bool islocal;
        private string comment;
        private LadderUnitModel parent;
        private ValueFormat format;
        private ValueStore store;
        private ValueInfo viparent;
        private IValueManager valuemanager;
        private bool isdisposed;
        private bool ispropertychangeddisabled;

        public ValueModel(LadderUnitModel _parent, ValueFormat _format)
        {
            parent = _parent;
            format = _format;
            text = string.Empty;
            comment = string.Empty;
        }

        #region Properties

        public LadderUnitModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }
        IViewModel IModel.View { get { return null; } set { } }

        public ValueFormat Format { get { return format; } }
        public string FormatName { get { return format?.Name ?? string.Empty; } }
        public Types Type { get { return format?.Type ?? Types.NULL; } }

        /// <summary>
        /// Empty text clears the operand. A valid text of a registered operand moves its
        /// registration to the new address.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                IValueManager manager = viparent != null ? valuemanager : null;
                manager?.Remove(this);
                try
                {
                    Parse(value ?? string.Empty);
                }
                finally
                {
                    manager?.Add(this);
                }
                InvokePropertyChanged("Text");
            }
        }

        public string ShowText { get { return text; } }
        public Bases Base { get { return bas; } }
        public int Offset { get { return ofs; } }
        public Bases Intra { get { return intra; } }
        public int IntraOffset { get { return intraofs; } }

        /// <summary>
        /// The constant as a number typed by the format (Int16 for WORD, Int32 for DWORD, Single for
        /// FLOAT, ...); null for an address.
        /// </summary>
        public object Value { get { return value; } }
        public bool IsConstant { get { return bas == Bases.K || bas == Bases.H; } }
        public bool IsLocal { get { return islocal; } }
        public bool IsChild { get { return parent != null; } }
        public bool IsConstTime
        {
            get { return this is TimeModel && Type >= Types.REALTIME && Type <= Types.CALENDAR; }
        }

        /// <summary>
        /// The registered store: shared with every operand of the same address and type, or a
        /// store of its own for a constant, which always has one.
        /// </summary>
        public ValueStore Store { get { return store; } }
        IValueStore IValueModel.Store { get { return store; } }

        public IValueManager ValueManager { get { return parent?.ValueManager ?? valuemanager; } }

        /// <summary>
        /// The entry this operand is registered to; the manager's EmptyInfo while unregistered and
        /// for constants.
        /// </summary>
        public ValueInfo VIParent { get { return viparent ?? ValueManager?.EmptyInfo as ValueInfo; } }

        /// <summary>
        /// A registered address shares the comment of its entry.
        /// </summary>
        public string Comment
        {
            get
            {
                ValueInfo vi = viparent;
                if (vi != null && vi != valuemanager?.EmptyInfo) return vi.Comment ?? string.Empty;
                return comment;
            }
            set
            {
                ValueInfo vi = viparent;
                if (vi != null && vi != valuemanager?.EmptyInfo)
                    vi.Comment = value ?? string.Empty;
                else
                    comment = value ?? string.Empty;
                InvokePropertyChanged("Comment");
            }
        }

        public bool IsDisposed { get { return isdisposed; } }

        #endregion

        #region Parse

        private static ValueParseException Error(string text, ValueFormat format)
        {
            string expect = format?.Detail ?? string.Empty;
            return new ValueParseException(App.CultureIsZH_CN()
                ? string.Format("无效的操作数\"{0}\"，应为：{1}", text, expect)
                : string.Format("Invalid operand \"{0}\", expected: {1}", text, expect), format);
        }

        /// <summary>
        /// Null when the text is accepted, and the text is then applied; otherwise the error, and
        /// the operand is left as it was. Never throws.
        /// </summary>
        public virtual ValueParseException Assert(string text)
        {
            try
            {
                Text = text;
                return null;
            }
            catch (ValueParseException e)
            {
                return e;
            }
        }

        /// <summary>
        /// Checks text against the format and stores its parts; nothing changes when it throws.
        /// Bare numbers are stored with their implied K prefix.
        /// </summary>
        protected virtual void Parse(string text)
        {
            text = text.Trim();
            // "???" is the placeholder of an operand not yet set (TECAMDataSetModel.ParseBack,
            // HSCSUnitDialog): kept as it is, like an empty one.
            if (text.Length == 0 || text == "???")
            {
                SetParts(text, Bases.NULL, 0, Bases.NULL, 0, null, false);
                return;
            }
            if (format != null && format.Match(text) == null)
                throw Error(text, format);
            if (Type == Types.STRING)
            {
                SetParts(text, Bases.NULL, 0, Bases.NULL, 0, null, false);
                return;
            }
            Match m = registerform.Match(text);
            if (m.Success)
            {
                Bases b = (Bases)Enum.Parse(typeof(Bases), m.Groups["base"].Value, true);
                long o = long.Parse(m.Groups["ofs"].Value);
                if (b == Bases.X || b == Bases.Y)
                    o = ParseOctal(m.Groups["ofs"].Value, text);
                Bases ib = Bases.NULL;
                int io = 0;
                if (m.Groups["intra"].Success)
                {
                    ib = m.Groups["intra"].Value.ToUpper() == "V" ? Bases.V : Bases.Z;
                    io = int.Parse(m.Groups["iofs"].Value);
                }
                SetParts(text.ToUpper(), b, (int)o, ib, io, null, false);
                return;
            }
            m = hexform.Match(text);
            if (m.Success)
            {
                long v = long.Parse(m.Groups["v"].Value, NumberStyles.HexNumber);
                SetParts(text.ToUpper(), Bases.H, unchecked((int)v), Bases.NULL, 0, Constant(v, v), false);
                return;
            }
            m = intform.Match(text);
            if (m.Success)
            {
                long v;
                if (!long.TryParse(m.Groups["v"].Value, out v)) throw Error(text, format);
                SetParts("K" + m.Groups["v"].Value, Bases.K, unchecked((int)v), Bases.NULL, 0, Constant(v, v), false);
                return;
            }
            m = floatform.Match(text);
            if (m.Success)
            {
                double f = double.Parse(m.Groups["v"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                SetParts("K" + m.Groups["v"].Value, Bases.K, (int)f, Bases.NULL, 0, Constant((long)f, f), false);
                return;
            }
            if (localform.IsMatch(text))
            {
                SetParts(text.ToUpper(), Bases.NULL, int.Parse(text.Substring(2)), Bases.NULL, 0, null, true);
                return;
            }
            // Names (routines, labels) are kept as written.
            if (format == null && !AnyNameRegex.IsMatch(text))
                throw Error(text, format);
            SetParts(text, Bases.NULL, 0, Bases.NULL, 0, null, false);
        }

        private long ParseOctal(string digits, string text)
        {
            long o = 0;
            foreach (char c in digits)
            {
                if (c < '0' || c > '7') throw Error(text, format);
                o = o * 8 + (c - '0');
            }
            return o;
        }

        /// <summary>
        /// The constant typed as the format reads it.
        /// </summary>
        private object Constant(long v, double f)
        {
            switch (Type)
            {
                case Types.FLOAT: return (float)f;
                case Types.BOOL:
                case Types.WORD:
                case Types.HEX: return unchecked((short)v);
                case Types.UWORD: return unchecked((ushort)v);
                case Types.UDWORD: return unchecked((uint)v);
                default: return unchecked((int)v);
            }
        }

        private void SetParts(string _text, Bases _bas, int _ofs, Bases _intra, int _intraofs, object _value, bool _islocal)
        {
            text = _text;
            bas = _bas;
            ofs = _ofs;
            intra = _intra;
            intraofs = _intraofs;
            value = _value;
            islocal = _islocal;
            store = _value != null ? new ValueStore(null, Type, _ofs, _value) : null;
        }

        #endregion

        #region Registration (called by ValueManager)

        internal ValueInfo BoundInfo { get { return viparent; } }

        internal void Bind(IValueManager _manager, ValueInfo _info, ValueStore _store)
        {
            valuemanager = _manager;
            viparent = _info;
            if (_store != null) store = _store;
        }

        internal void Unbind()
        {
            viparent = null;
            if (!IsConstant) store = null;
        }

        #endregion

        #region Notification

        public event PropertyChangedEventHandler PropertyChanged;

        protected void DisablePropertyChangedEventHandler()
        {
            ispropertychangeddisabled = true;
        }

        protected void InvokePropertyChanged(string propertyname)
        {
            if (!ispropertychangeddisabled)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        #endregion

        #region IModel

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("Text", text);
        }

        public void Load(XElement xele)
        {
            Text = (string)xele.Attribute("Text") ?? string.Empty;
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(text ?? string.Empty);
        }

        public void Load(BinaryReader reader)
        {
            Text = reader.ReadString();
        }

        public virtual void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            if (viparent != null) valuemanager?.Remove(this);
            store = null;
            parent = null;
            PropertyChanged = null;
        }

        #endregion

        public override string ToString()
        {
            return text;
        }
    }
}
