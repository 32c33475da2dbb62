/*
 * Models one point of an electronic cam table and the curve that leads into it from the previous
 * point. Each ECAMEntity holds master X, slave Y and slope K, and finds its neighbours through its
 * index in the parent's Items list. For the Sin type, Update fits two ECAMSin pieces whose
 * position and velocity meet at both ends, and GetMove, GetVelocity and GetAccelerate then
 * evaluate either a straight line or those pieces. Points are persisted as a length-prefixed
 * binary record or a fixed header. ECAMPlayerCore turns a master position into a slave position
 * and shaft angles for playback, and ECAMEntityTypeItem pairs a curve type with the control label
 * shown beside it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using SolmeLin.Core.Files;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class ECAMEntity : INotifyPropertyChanged
    {
        #region Private

        /// <summary>
        /// sin1 covers x0..xm and sin2 covers xm..x1. Only Update rebuilds them, and they stay null
        /// until it runs on a Sin entity that has a predecessor.
        /// </summary>
        private ECAMSin sin1;
        private ECAMSin sin2;
        private ECAMModel parent;
        /// <summary>
        /// Position in parent.Items. Prev, Next and the D-control register label all assume it
        /// equals the entity's real index in that list.
        /// </summary>
        private int id;
        private double x;
        private double y;
        private double k;
        private bool isdx;
        private bool isdy;
        private bool isdk;
        private bool isdtype;
        private ValueModel dx;
        private ValueModel dy;
        private ValueModel dk;
        private ValueModel dtype;
        private System.Windows.Controls.TextBlock tb_x;
        private System.Windows.Controls.TextBlock tb_y;
        private System.Windows.Controls.TextBlock tb_k;
        private System.Windows.Controls.ComboBox cb_type;
        /// <summary>
        /// Split point between sin1 and sin2, chosen by Update and read by GetSin.
        /// </summary>
        private double xm;
        #endregion

        #region Structure

        public enum Types
        {
            Line,
            Sin,
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The parent must be non-null, because Update_CanTypes_I reads parent.IsDControl. type is
        /// set before that call because the call indexes the new array with it.
        /// </summary>
        public ECAMEntity(ECAMModel _parent, int _id)
        {
            parent = _parent;
            id = _id;
            type = Types.Line;
            isdx = false;
            isdy = false;
            isdk = false;
            isdtype = false;
            dx = new ValueModel(parent, Format_DX);
            dy = new ValueModel(parent, Format_DY);
            dk = new ValueModel(parent, Format_DK);
            dtype = new ValueModel(parent, Format_DType);
            tb_x = null;
            tb_y = null;
            tb_k = null;
            Update_CanTypes_I();
        }

        #endregion
        
        #region Properties

        public ECAMSin Sin1
        {
            get { return sin1; }
        }

        public ECAMSin Sin2
        {
            get { return sin2; }
        }

        public ECAMModel Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Returns null for the first entity (id 0) and otherwise the item at id-1, so it is only
        /// correct while id matches the list position.
        /// </summary>
        public ECAMEntity Prev
        {
            get
            {
                if (id - 1 < 0)
                    return null;
                return parent.Items[id - 1];
            }
        }

        public ECAMEntity Next
        {
            get
            {
                if (id + 1 >= parent.Items.Count)
                    return null;
                return parent.Items[id + 1];
            }
        }

        public bool HasPrev
        {
            get { return id - 1 >= 0; }
        }

        public bool HasNext
        {
            get { return id + 1 < parent.Items.Count; }
        }

        /// <summary>
        /// The type labels are rebuilt because the D-control register number is derived from id.
        /// </summary>
        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                Update_CanTypes_I();
                InvokePropertyChanged("ID");
            }
        }

        /// <summary>
        /// The value goes through _setX, so the stored X may differ from the one assigned. X_S is
        /// notified too because its text is built from x.
        /// </summary>
        public double X
        {
            get { return x; }
            set
            {
                _setX(value);
                InvokePropertyChanged("X");
                InvokePropertyChanged("X_S");
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                _setY(value);
                InvokePropertyChanged("Y");
                InvokePropertyChanged("Y_S");
            }
        }

        public double K
        {
            get { return k; }
            set
            {
                _setK(value);
                InvokePropertyChanged("K");
                InvokePropertyChanged("K_S");
            }
        }

        public bool IsDX
        {
            get { return isdx; }
            set
            {
                isdx = value;
                InvokePropertyChanged("IsDX");
            }
        }

        public bool IsDY
        {
            get { return isdy; }
            set
            {
                isdy = value;
                InvokePropertyChanged("IsDY");
            }
        }

        public bool IsDK
        {
            get { return isdk; }
            set
            {
                isdk = value;
                InvokePropertyChanged("IsDK");
            }
        }

        /// <summary>
        /// The labels are rebuilt because whether dtype's text appears in them depends on this
        /// flag.
        /// </summary>
        public bool IsDType
        {
            get { return isdtype; }
            set
            {
                isdtype = value;
                InvokePropertyChanged("IsDType");
                Update_CanTypes_I();
            }
        }

        public ValueModel DX
        {
            get { return dx; }
        }

        public ValueModel DY
        {
            get { return dy; }
        }

        public ValueModel DK
        {
            get { return dk; }
        }

        public ValueModel DType
        {
            get { return dtype; }
        }

        public System.Windows.Controls.TextBlock TB_X
        {
            get { return tb_x; }
            set { tb_x = value; }
        }

        public System.Windows.Controls.TextBlock TB_Y
        {
            get { return tb_y; }
            set { tb_y = value; }
        }

        public System.Windows.Controls.TextBlock TB_K
        {
            get { return tb_k; }
            set { tb_k = value; }
        }

        public System.Windows.Controls.ComboBox CB_Type
        {
            get { return cb_type; }
            set { cb_type = value; }
        }
        
        /// <summary>
        /// Without control this is the plain number; with control it is the number followed by DX's
        /// text in parentheses, e.g. x 12.5 and text T give "12.5(T)". Writes are discarded.
        /// </summary>
        public string X_S
        {
            get
            {
                if (!isdx)
                    return x.ToString();
                else
                    return String.Format("{0}({1})", x, dx.Text);
            }
            set { }
        }

        public string Y_S
        {
            get
            {
                if (!isdy)
                    return y.ToString();
                else
                    return String.Format("{0}({1})", y, dy.Text);
            }
            set { }
        }

        public string K_S
        {
            get
            {
                if (!isdk)
                    return k.ToString();
                else
                    return String.Format("{0}({1})", k, dk.Text);
            }
            set { }
        }

        public double XM
        {
            get { return xm; }
        }

        #endregion

        #region Type
        
        /// <summary>
        /// Array_Types and Name_Types are index-aligned with the enum values, so (int)type indexes
        /// both.
        /// </summary>
        public static readonly Types[] Array_Types = new Types[]
        {
            Types.Line,
            Types.Sin,
        };

        public static readonly string[] Name_Types = new string[]
        {
            "直线",
            "样条",
        };
        
        /// <summary>
        /// Returns the shared static array itself, not a copy.
        /// </summary>
        public Types[] CanTypes
        {
            get { return Array_Types; }
        }

        public string[] CanTypes_S
        {
            get { return Name_Types; }
        }
        
        private ECAMEntityTypeItem[] cantypes_i;
        public ECAMEntityTypeItem[] CanTypes_I
        {
            get { return cantypes_i; }
        }

        private Types type;
        /// <summary>
        /// Keeps Type_I pointing at the matching entry of the current cantypes_i.
        /// </summary>
        public Types Type
        {
            get { return type; }
            set
            {
                type = value;
                type_i = cantypes_i[(int)type];
                InvokePropertyChanged("Type");
                InvokePropertyChanged("Type_S");
                InvokePropertyChanged("Type_I");
            }
        }

        public string Type_S
        {
            get { return Name_Types[(int)type]; }
            // An unknown name makes Array.IndexOf return -1, and the Type setter's array lookup
            // then throws IndexOutOfRangeException.
            set { Type = (Types)Array.IndexOf(Name_Types, value); }
        }

        private ECAMEntityTypeItem type_i;
        public ECAMEntityTypeItem Type_I
        {
            get { return type_i; }
            set
            {
                type_i = value;
                InvokePropertyChanged("Type_I");
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// Truncates toward zero rather than rounding. In MM with a Custom cam, 12.3456 becomes
        /// 12.34 and -1.239 becomes -1.23; in Pls units the fraction is dropped. It then forces X
        /// above the previous point by at least 0.01 mm or 1 pulse, so with Prev.X at 10 in MM an
        /// input of 9 is stored as 10.01.
        /// </summary>
        protected virtual void _setX(double value)
        {
            if (parent?.CAMUnit == ECAMModel.CAMUnits.MM)
                if (parent?.CAMType == ECAMModel.CAMTypes.Custom)
                    value = ((long)(value * 100)) / 100.0;
            if (parent?.CAMUnit == ECAMModel.CAMUnits.Pls)
                value = (long)value;
            if(Prev != null)
                if (parent?.CAMUnit == ECAMModel.CAMUnits.MM)
                    value = Math.Max(value, Prev.X + 0.01);
            if (Prev != null)
                if (parent?.CAMUnit == ECAMModel.CAMUnits.Pls)
                    value = Math.Max(value, Prev.X + 1);
            x = value;
        }

        protected virtual void _setY(double value)
        {
            // Same truncation as _setX but with no ordering against the previous point, so Y may
            // rise or fall.
            if (parent?.CAMUnit == ECAMModel.CAMUnits.MM)
                if (parent?.CAMType == ECAMModel.CAMTypes.Custom)
                    value = ((long)(value * 100)) / 100.0;
            if (parent?.CAMUnit == ECAMModel.CAMUnits.Pls)
                value = (long)value;
            y = value;
        }

        /// <summary>
        /// Only the cam type matters here. A Custom cam keeps four decimals by truncation, e.g.
        /// 0.123456 becomes 0.1234, whatever the unit.
        /// </summary>
        protected virtual void _setK(double value)
        {
            if (parent?.CAMType == ECAMModel.CAMTypes.Custom)
                value = ((long)(value * 10000)) / 10000.0;
            k = value;
        }

        /// <summary>
        /// Builds a fresh two-entry array, one entry per Types value, with the same label on both
        /// entries. With D-control on, each entity owns an 8-register block starting one block past
        /// Offset, so Offset 100 and id 2 give register 124 and a label of Base followed by 124 in
        /// parentheses. Otherwise the label is dtype's text in parentheses when IsDType is set, or
        /// empty.
        /// </summary>
        public void Update_CanTypes_I()
        {
            cantypes_i = new ECAMEntityTypeItem[(int)Types.Sin + 1];
            if (parent.IsDControl)
            {
                ValueModel dctrl = parent.DControl;
                int ctrl = dctrl.Offset + id * 8 + 8;
                cantypes_i[(int)Types.Line] = new ECAMEntityTypeItem(Types.Line, string.Format("({0}{1})", dctrl.Base, ctrl));
                cantypes_i[(int)Types.Sin] = new ECAMEntityTypeItem(Types.Sin, string.Format("({0}{1})", dctrl.Base, ctrl));
            }
            else
            {
                if (isdtype)
                {
                    cantypes_i[(int)Types.Line] = new ECAMEntityTypeItem(Types.Line, string.Format("({0})", dtype.Text));
                    cantypes_i[(int)Types.Sin] = new ECAMEntityTypeItem(Types.Sin, string.Format("({0})", dtype.Text));
                }
                else
                {
                    cantypes_i[(int)Types.Line] = new ECAMEntityTypeItem(Types.Line, string.Empty);
                    cantypes_i[(int)Types.Sin] = new ECAMEntityTypeItem(Types.Sin, string.Empty);
                }
            }
            InvokePropertyChanged("CanTypes_I");
            // Type_I is reassigned because the old item belonged to the discarded array.
            type_i = cantypes_i[(int)type];
            InvokePropertyChanged("Type_I");
        }

        /// <summary>
        /// Only does work for a Sin entity with a predecessor; otherwise sin1 and sin2 keep their
        /// old values. It must be rerun after either endpoint changes, because the Get methods read
        /// the cached pieces.
        /// </summary>
        public void Update()
        {
            if (type == Types.Sin && Prev != null)
            {
                #region Sin 1
                double x0 = Prev.X, y0 = Prev.Y, k0 = Prev.K;
                double x1 = x, y1 = y, k1 = k;
                #region Solve Equation
                // The + or - root of a·m²+b·m+c=0 becomes m, the first piece's linear slope, and l
                // = m - k0 becomes its sine amplitude. The piece's velocity therefore runs from k0
                // at x0 to l+m at xm.
                double a = 4 * (x0 - x1), b = -4 * (y0 - y1) - 2 * (k0 - k1) * (x0 - x1), c = (k1 - k0) * (y1 - y0);
                double l = (-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a) - k0, m = k0 + l;
                // The + root is tried first, and the - root is used when xm is NaN or falls
                // outside (x0, x1). Example: x0=0, y0=0, k0=1, x1=10, y1=10, k1=1 give a=-40,
                // b=40, c=0. The + root yields m=0 and an infinite xm, so the - root gives m=1,
                // l=0 and xm=5.
                xm = (y1 - y0) / (2 * m) + x0;
                if (Double.IsNaN(xm) || xm <= x0 || xm >= x1)
                {
                    l = (-b - Math.Sqrt(b * b - 4 * a * c)) / (2 * a) - k0;
                    m = k0 + l;
                    xm = (y1 - y0) / (2 * m) + x0;
                }
                // i and h make the second piece's velocity h+i equal l+m at xm and i-h equal k1 at
                // x1. j and k2 are offsets that make GetMove return y0 at x0 and y1 at x1. In the
                // example, i=1, h=0, j=0 and k2=0.
                double i = (k1 + l + m) / 2, h = (l + m - k1) / 2;
                double j = y0 - m * x0, k2 = y1 - i * x1;
                #endregion

                #region Check and Set
                // ux is the midpoint of x0..xm, and fx1 puts the first sine's phase at -π/2 at x0
                // and π/2 at xm. wx1 and fx2 put the second sine at π/2 at xm and 3π/2 at x1, so
                // acceleration f·w·cos is zero at x0, xm and x1. In the example, ux=2.5, fx1=π/5,
                // wx1=2.5 and fx2=π/5.
                double ux = (x0 + xm) / 2;
                double fx1 = -Math.PI / (2 * (x0 - ux)), wx1 = (3 * xm - x1) / 2;
                double fx2 = 3 * Math.PI / (2 * (x1 - wx1));
                // Any NaN or infinity falls back to a straight line: both amplitudes become zero,
                // both slopes become (y1-y0)/(x1-x0), and the intercept passes through (x1, y1).
                // For example, (0,0) to (10,20) gives slope 2, intercept 0 and xm 5.
                if (Double.IsNaN(xm) || Double.IsNaN(ux) ||
                    Double.IsNaN(fx1) || Double.IsNaN(wx1) || Double.IsNaN(fx2) ||
                    Double.IsNaN(i) || Double.IsNaN(h) || Double.IsNaN(j) || Double.IsNaN(k2) ||
                    Double.IsInfinity(xm) || Double.IsInfinity(ux) ||
                    Double.IsInfinity(fx1) || Double.IsInfinity(wx1) || Double.IsInfinity(fx2) ||
                    Double.IsInfinity(i) || Double.IsInfinity(h) || Double.IsInfinity(j) || Double.IsInfinity(k2)
                    )
                {
                    xm = (x1 + x0) / 2;
                    fx1 = fx2 = 1;
                    wx1 = h = ux = l = 0;
                    m = i = (y1 - y0) / (x1 - x0);
                    j = k2 = y1 - m * x1;
                }
                sin1 = new ECAMSin(l, fx1, ux, m, j);
                sin2 = new ECAMSin(h, fx2, wx1, i, k2);
                #endregion
                #endregion
            }
        }

        /// <summary>
        /// Returns null when there is no predecessor. An x equal to xm goes to the first piece.
        /// </summary>
        public ECAMSin GetSin(double x)
        {
            if (Prev == null)
                return null;
            if (x <= xm)
                return sin1;
            return sin2;
        }

        /// <summary>
        /// Line interpolates straight between the previous point and this one. Both branches need a
        /// predecessor, and Sin also needs Update to have run.
        /// </summary>
        public double GetMove(double x)
        {
            switch (type)
            {
                case Types.Line:
                    return Prev.Y + (Y - Prev.Y) / (X - Prev.X) * (x - Prev.X);
                case Types.Sin:
                    return GetSin(x).GetMove(x);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// For Line this returns K as stored, not the chord slope between the two points.
        /// </summary>
        public double GetVelocity(double x)
        {
            switch (type)
            {
                case Types.Line:
                    return K;
                case Types.Sin:
                    return GetSin(x).GetVelocity(x);
                default:
                    return 0;
            }
        }

        public double GetAccelerate(double x)
        {
            switch (type)
            {
                case Types.Line:
                    return 0;
                case Types.Sin:
                    return GetSin(x).GetAccelerate(x);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The length prefix counts every byte after it: 33 fixed bytes (1 type byte, three 4-byte
        /// floats, four bool bytes and four 4-byte string lengths) plus the four encoded strings.
        /// X, Y and K are narrowed to float.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            int len = 33;
            byte[] d0 = ValueConverter.GetBytes(dx.Text, false);
            byte[] d1 = ValueConverter.GetBytes(dy.Text, false);
            byte[] d2 = ValueConverter.GetBytes(dk.Text, false);
            byte[] d3 = ValueConverter.GetBytes(dtype.Text, false);
            len += d0.Length;
            len += d1.Length;
            len += d2.Length;
            len += d3.Length;
            writer.Write(len);
            writer.Write((byte)type);
            writer.Write((float)x);
            writer.Write((float)y);
            writer.Write((float)k);
            writer.Write(isdx);
            writer.Write(isdy);
            writer.Write(isdk);
            writer.Write(isdtype);
            writer.Write(d0.Length);
            writer.Write(d0);
            writer.Write(d1.Length);
            writer.Write(d1);
            writer.Write(d2.Length);
            writer.Write(d2);
            writer.Write(d3.Length);
            writer.Write(d3);
        }

        /// <summary>
        /// Fields are read in exactly the order Save writes them. X goes through _setX, which
        /// clamps against Prev, so earlier entities must already be in parent.Items. Bytes beyond
        /// the known fields, as counted by the prefix, are skipped so the reader lands on the next
        /// record.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            int len = reader.ReadInt32();
            len -= 33;
            type = (Types)reader.ReadByte();
            dx = new ValueModel(parent, Format_DX);
            dy = new ValueModel(parent, Format_DY);
            dk = new ValueModel(parent, Format_DK);
            dtype = new ValueModel(parent, Format_DType);
            _setX(reader.ReadSingle());
            _setY(reader.ReadSingle());
            _setK(reader.ReadSingle());
            isdx = reader.ReadBoolean();
            isdy = reader.ReadBoolean();
            isdk = reader.ReadBoolean();
            isdtype = reader.ReadBoolean();
            int len0 = reader.ReadInt32();
            byte[] d0 = reader.ReadBytes(len0);
            int len1 = reader.ReadInt32();
            byte[] d1 = reader.ReadBytes(len1);
            int len2 = reader.ReadInt32();
            byte[] d2 = reader.ReadBytes(len2);
            int len3 = reader.ReadInt32();
            byte[] d3 = reader.ReadBytes(len3);
            dx.Text = ValueConverter.ParseToString(d0, false);
            dy.Text = ValueConverter.ParseToString(d1, false);
            dk.Text = ValueConverter.ParseToString(d2, false);
            dtype.Text = ValueConverter.ParseToString(d3, false);
            len -= len0; len -= len1; len -= len2; len -= len3;
            if (len > 0)
                reader.ReadBytes(len);
            Update();
        }

        /// <summary>
        /// String slots 0 to 3 hold the DX, DY, DK and DType texts in that order, matching the
        /// fields that Load(header) reads back.
        /// </summary>
        public void Save(ECAMItemHeader header)
        {
            header.fX = (float)X;
            header.fY = (float)Y;
            header.fK = (float)K;
            header.bType = (byte)Type;
            header.bIsDX = (byte)(isdx ? 1 : 0);
            header.bIsDY = (byte)(isdy ? 1 : 0);
            header.bIsDK = (byte)(isdk ? 1 : 0);
            header.bIsDType = (byte)(isdtype ? 1 : 0);
            FileFormat.AllocHeaderString(header, 0, dx.Text);
            FileFormat.AllocHeaderString(header, 1, dy.Text);
            FileFormat.AllocHeaderString(header,2, dk.Text);
            FileFormat.AllocHeaderString(header, 3, dtype.Text);
        }

        /// <summary>
        /// Same ordering requirement as the stream Load, because X is clamped against the previous
        /// entity.
        /// </summary>
        public void Load(ECAMItemHeader header)
        {
            type = (Types)header.bType;
            dx = new ValueModel(parent, Format_DX);
            dy = new ValueModel(parent, Format_DY);
            dk = new ValueModel(parent, Format_DK);

            _setX(header.fX);
            _setY(header.fY);
            _setK(header.fK);
            isdx = (header.bIsDX > 0);
            isdy = (header.bIsDY > 0);
            isdk = (header.bIsDK > 0);
            isdtype = (header.bIsDType > 0);
            dx.Text = FileFormat.GetString(header.spDX);
            dy.Text = FileFormat.GetString(header.spDY);
            dk.Text = FileFormat.GetString(header.spDK);
            dtype.Text = FileFormat.GetString(header.spDType);
            Update();
        }

        /// <summary>
        /// Creates a new entity owned by _parent with the same id, so X is clamped against
        /// _parent's item at id-1. The final Update_CanTypes_I runs after DType.Text is copied,
        /// because the rebuild done by the IsDType setter still saw the text from before the copy.
        /// </summary>
        public ECAMEntity Clone(ECAMModel _parent)
        {
            ECAMEntity e = new ECAMEntity(_parent, id);
            e.Type = Type;
            e._setX(x);
            e._setY(y);
            e._setK(k);
            e.IsDX = IsDX;
            e.IsDY = IsDY;
            e.IsDK = IsDK;
            e.IsDType = IsDType;
            e.DX.Text = DX.Text;
            e.DY.Text = DY.Text;
            e.DK.Text = DK.Text;
            e.DType.Text = DType.Text;
            e.Update_CanTypes_I();
            return e;
        }

        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(string propname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        #endregion

        #region DCtrlFormat

        /// <summary>
        /// Format descriptors shared by every entity for its DX, DY, DK and DType value models.
        /// </summary>
        private static readonly ValueFormat Format_DX = new ValueFormat("DX", ECAMModel.FloatD.Type, true, true, 0, ECAMModel.FloatD.Regexs, "", "X控制", "X Control", "");
        private static readonly ValueFormat Format_DY = new ValueFormat("DY", ECAMModel.FloatD.Type, true, true, 0, ECAMModel.FloatD.Regexs, "", "Y控制", "Y Control", "");
        private static readonly ValueFormat Format_DK = new ValueFormat("DK", ECAMModel.FloatD.Type, true, true, 0, ECAMModel.FloatD.Regexs, "", "K控制", "K Control", "");
        private static readonly ValueFormat Format_DType = new ValueFormat("DT", ECAMModel.FloatD.Type, true, true, 0, ECAMModel.FloatD.Regexs, "", "类型控制", "Type Control", "");
        #endregion
    }

    /// <summary>
    /// One sine-plus-line piece of a cam curve. Velocity is f·sin(w(x−u))+a, GetMove returns its
    /// integral and GetAccelerate its derivative.
    /// </summary>
    public class ECAMSin
    {
        #region Private

        private double f;
        private double w;
        private double u;
        private double a;
        private double b;

        #endregion

        #region Constructor

        public ECAMSin(double _f, double _w, double _u, double _a, double _b)
        {
            f = _f;
            w = _w;
            u = _u;
            a = _a;
            b = _b;
        }

        #endregion

        #region Properties

        public double F
        {
            get { return f; }
        }

        public double W
        {
            get { return w; }
        }

        public double U
        {
            get { return u; }
        }

        public double A
        {
            get { return a; }
        }

        public double B
        {
            get { return b; }
        }

        #endregion

        #region Function

        /// <summary>
        /// Divides by w, so w must be non-zero. Update's fallback uses w of 1 with f of 0, which
        /// gives a plain line.
        /// </summary>
        public double GetMove(double x)
        {
            return -f / w * Math.Cos(w * (x - u)) + a * x + b;
        }

        public double GetVelocity(double x)
        {
            return f * Math.Sin(w * (x - u)) + a;
        }

        public double GetAccelerate(double x)
        {
            return f * w * Math.Cos(w * (x - u));
        }

        #endregion
    }

    /// <summary>
    /// Playback cursor over the parent's cam. It holds the master position within a period, the
    /// count of completed periods, and the slave position and shaft angles derived from them.
    /// </summary>
    public class ECAMPlayerCore
    {
        #region Private

        private ECAMModel parent;
        private int xtime;
        private double x;
        private double y;
        private double xangle;
        private double yangle;
        private double xmm;
        private double ymm;
        private double xperiodmm;

        #endregion

        #region Constructor

        /// <summary>
        /// Calls Move(0,0), so the parent must already hold at least one item; on an empty list
        /// LastOrDefault returns null and reading .X throws.
        /// </summary>
        public ECAMPlayerCore(ECAMModel _parent)
        {
            parent = _parent;
            Move(0, 0);
        }

        #endregion

        #region Properties

        public ECAMModel Parent
        {
            get { return parent; }
        }

        public int XTime
        {
            get { return xtime; }
        }
        
        public double X
        {
            get { return x; }
        }

        public double Y
        {
            get { return y; }
        }

        public double XAngle
        {
            get { return xangle; }
        }

        public double YAngle
        {
            get { return yangle; }
        }

        public double XMM
        {
            get { return xmm; }
        }

        public double YMM
        {
            get { return ymm; }
        }

        public double XPeriodMM
        {
            get { return xperiodmm; }
        }

        #endregion

        #region Function

        /// <summary>
        /// The last item's X is treated as the period length, and xmm adds it once per completed
        /// period. With a last X of 100, x of 30 and xtime of 2, xmm is 230, and with XRound_D of
        /// 100 the X angle is 828 degrees, not wrapped. Moved fires only after every field is
        /// updated.
        /// </summary>
        public void Move(double _x, int _xtime)
        {
            x = _x;
            xtime = _xtime;
            y = parent.GetMove(x);
            double xround_d = parent.XRound_D, yround_d = parent.YRound_D;
            xmm = x + parent.Items.LastOrDefault().X * xtime;
            ymm = y;
            xperiodmm = x;
            xangle = xmm / xround_d * 360;
            yangle = ymm / yround_d * 360;
            if (Moved != null)
                Moved(this, new System.Windows.RoutedEventArgs());
        }

        public event System.Windows.RoutedEventHandler Moved;

        #endregion
        
    }

    /// <summary>
    /// Immutable pair of a curve type and the control label shown with it. Name looks up the
    /// display name by enum index.
    /// </summary>
    public class ECAMEntityTypeItem
    {
        #region Private

        private ECAMEntity.Types type;
        private string dused;

        #endregion

        #region Constructor

        public ECAMEntityTypeItem(ECAMEntity.Types _type, string _dused)
        {
            type = _type;
            dused = _dused;
        }

        #endregion

        #region Properties

        public ECAMEntity.Types Type
        {
            get { return type; }
        }

        public string Name
        {
            get { return ECAMEntity.Name_Types[(int)type]; }
        }

        public string DUsed
        {
            get { return dused; }
        }

        #endregion

    }
}
