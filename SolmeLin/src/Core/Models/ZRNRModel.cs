/*
 * Holds the settings of one ZRNR ladder unit: four bit signals (origin, positive limit, negative
 * limit and Z-direction), a pole for each signal, enable flags for the last three, a return mode
 * and a default direction. These settings move through three storage forms: XML elements, a
 * length-prefixed binary record and a fixed header struct. Each form has a matching Save and Load
 * pair. Every Load overload first builds fresh signal models and then fills them, so each Load
 * must read its fields in the order and layout its Save writes them. The constructors and Clone
 * register the unit with the value manager when one exists, and Dispose removes it.
 */
using SolmeLin.Core.Files;
using SolmeLin.Utility;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// <para>This is the model of returning to the zero point monotonically</para>
    /// <para>这是单调返回零点的模型</para>
    /// <para>這是單調返回零點的模型</para>
    /// </summary>
    public class ZRNRModel : LadderUnitModel
    {
        /// <summary>
        /// <para>This is an enumeration of limit signals</para>
        /// <para>这是极限信号的枚举类</para>
        /// <para>這是極限信號的枚舉類</para>
        /// </summary>
        public enum Poles
        {
            /// <summary>
            /// The XML, binary and header forms store these numbers as an int or a byte, so
            /// renumbering the members changes how saved files are read.
            /// </summary>
            Open    = 0x00,
            Close   = 0x01
        }

        /// <summary>
        /// <para>This is an enumeration of return-zero operations</para>
        /// <para>这是回零操作的枚举类</para>
        /// <para>這是回零操作的枚舉類</para>
        /// </summary>
        public enum ReturnZeroModes
        {
            /// <summary>
            /// These values are stored as numbers, like the poles. Load casts a stored number back
            /// without checking it, so an unknown number becomes an unnamed enum value instead of
            /// an error.
            /// </summary>
            RisingEdge  = 0x00,
            Signal      = 0x01
        }

        /// <summary>
        /// <para>This is the enumeration for the default return zero directions</para>
        /// <para>这是返回零点时默认方向的枚举</para>
        /// <para>這是返回零點時默認方向的枚舉</para>
        /// </summary>
        public enum DefaultReturnZeroDirections
        {
            /// <summary>
            /// These members are implicitly 0 and 1, and every storage form writes those numbers
            /// for the default direction.
            /// </summary>
            Positive,
            Negative
        }

        /// <summary>
        /// The ValueFormat positions 0 to 3 address these four signal models. Every Load replaces
        /// each of them with a new instance, and Dispose sets them to null, so the properties below
        /// return null after disposal.
        /// </summary>
        private ValueModel originsignal;
        private ValueModel poslimsignal;
        private ValueModel neglimsignal;
        private ValueModel zdirsignal;

        /// <summary>
        /// Only the limit and Z-direction signals have enable flags. The origin signal has no flag
        /// and is saved and loaded unconditionally.
        /// </summary>
        private bool poslimused;
        private bool neglimused;
        private bool zdirused;

        /// <summary>
        /// The XML and binary records always keep the origin pole. The header form keeps it only
        /// when the header is a ZRNRHeader_2_2_66.
        /// </summary>
        private ZRNRModel.Poles originpole;
        private ZRNRModel.Poles poslimpole;
        private ZRNRModel.Poles neglimpole;
        private ZRNRModel.Poles zdirpole;

        private ZRNRModel.ReturnZeroModes retzeromode;
        private ZRNRModel.DefaultReturnZeroDirections defretzerodir;

        /// <summary>
        /// Creates a unit with defaults: every signal reads "X0", the three optional signals are
        /// enabled with open poles, and the return mode is rising edge in the positive direction.
        /// The origin pole is not assigned, so it keeps its zero value, Poles.Open.
        /// </summary>
        public ZRNRModel(LadderNetworkModel _parent) : base(_parent, LadderUnitModel.Types.ZRNR)
        {
            originsignal = new ValueModel(this, new ValueFormat("OS", ValueModel.Types.BOOL, true, false, 0,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "原点信号", "Origin Signal"));
            poslimsignal = new ValueModel(this, new ValueFormat("PS", ValueModel.Types.BOOL, true, false, 1, 
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "正极限信号信号", "Positive Limitation Signal"));
            neglimsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 2,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "负极限信号信号", "Negative Limitation Signal"));
            zdirsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 3,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "Z向信号", "Z-Direction Signal"));

            // All four signals start on the same bit, so a new unit refers to X0 four times until
            // the texts are edited.
            originsignal.Text = "X0";
            poslimsignal.Text = "X0";
            neglimsignal.Text = "X0";
            zdirsignal.Text = "X0";

            poslimused = true;
            neglimused = true;
            zdirused   = true;

            poslimpole = ZRNRModel.Poles.Open;
            neglimpole = ZRNRModel.Poles.Open;
            zdirpole   = ZRNRModel.Poles.Open;

            retzeromode = ZRNRModel.ReturnZeroModes.RisingEdge;
            defretzerodir = ZRNRModel.DefaultReturnZeroDirections.Positive;

            // Registration happens last, after all signals and settings are set. Without a manager
            // the unit simply stays unregistered.
            if (ValueManager != null)
                ValueManager.AddZRNR(this);
        }

        /// <summary>
        /// Like the next two constructors, it sets no signal or setting itself and only adds
        /// registration with the value manager after the base constructor.
        /// </summary>
        public ZRNRModel(LadderNetworkModel _parent, XElement xele) : base(_parent, xele)
        {
            if (ValueManager != null)
                ValueManager.AddZRNR(this);
        }

        public ZRNRModel(LadderNetworkModel _parent, LadderUnitHeader header) : base(_parent,header)
        {
            if (ValueManager != null)
                ValueManager.AddZRNR(this);
        }

        public ZRNRModel(LadderNetworkModel _parent,BinaryReader reader,int attr_len,string type) : base(_parent,reader,attr_len,type)
        {
            if (ValueManager != null)
                ValueManager.AddZRNR(this);
        }

        public override void Dispose()
        {
            // The unit leaves the value manager before the base call drops its parent, and so the
            // manager with it; a second call does nothing.
            if (IsDisposed) return;
            if (ValueManager != null)
                ValueManager.RemoveZRNR(this);
            base.Dispose();
            // The signal models are disposed only after the base call. They are then cleared, so a
            // later access through the properties yields null rather than a disposed model.
            originsignal.Dispose();
            poslimsignal.Dispose();
            neglimsignal.Dispose();
            zdirsignal.Dispose();
            originsignal = null;
            poslimsignal = null;
            neglimsignal = null;
            zdirsignal = null;
        }

        public ValueModel OriginSignal
        {
            get { return originsignal; }
        }

        public ValueModel PosLimSignal
        {
            get { return poslimsignal; }
        }

        public ValueModel NegLimSignal
        {
            get { return neglimsignal; }
        }

        public ValueModel ZDirSignal
        {
            get { return zdirsignal; }
        }

        /// <summary>
        /// These are plain toggles. Changing one leaves the signal text alone, so a disabled signal
        /// keeps its address and is still saved with it.
        /// </summary>
        public bool PosLimUsed
        {
            get { return poslimused; }
            set { poslimused = value; }
        }

        public bool NegLimUsed
        {
            get { return neglimused; }
            set { neglimused = value; }
        }

        public bool ZDirUsed
        {
            get { return zdirused; }
            set { zdirused = value; }
        }

        public ZRNRModel.Poles OriginPole
        {
            get { return originpole; }
            set { originpole = value; }
        }

        public ZRNRModel.Poles PosLimPole
        {
            get { return poslimpole; }
            set { poslimpole = value; }
        }

        public ZRNRModel.Poles NegLimPole
        {
            get { return neglimpole; }
            set { neglimpole = value; }
        }

        public ZRNRModel.Poles ZDirPole
        {
            get { return zdirpole; }
            set { zdirpole = value; }
        }

        public ZRNRModel.ReturnZeroModes RetZeroMode
        {
            get { return retzeromode; }
            set { retzeromode = value; }
        }

        public ZRNRModel.DefaultReturnZeroDirections DefRetZeroDir
        {
            get { return defretzerodir; }
            set { defretzerodir = value; }
        }

        /// <summary>
        /// Both flags are fixed to true for every ZRNR unit, whatever its settings.
        /// </summary>
        public override bool UsedPLSID
        {
            get { return true; }
        }

        public override bool IsPLSTable
        {
            get { return true; }
        }

        /// <summary>
        /// Appends one child element per signal, with the signal text as content and the pole as an
        /// int attribute. The three optional signals also get an Enable attribute. Example: a
        /// default unit writes OriginSignal "X0" with Pole 0, and PositiveLimitationSignal "X0"
        /// with Enable true and Pole 0.
        /// </summary>
        public override void Save(XElement xele)
        {
            base.Save(xele);
            XElement origin_xeles = new XElement("OriginSignal");
            origin_xeles.SetValue(originsignal.Text);
            origin_xeles.SetAttributeValue("Pole", (int)originpole);
            xele.Add(origin_xeles);

            XElement ps_xeles = new XElement("PositiveLimitationSignal");
            ps_xeles.SetValue(poslimsignal.Text);
            ps_xeles.SetAttributeValue("Enable", poslimused);
            ps_xeles.SetAttributeValue("Pole", (int)poslimpole);
            xele.Add(ps_xeles);

            XElement ns_xeles = new XElement("NegativeLimitationSignal");
            ns_xeles.SetValue(neglimsignal.Text);
            ns_xeles.SetAttributeValue("Enable", neglimused);
            ns_xeles.SetAttributeValue("Pole", (int)neglimpole);
            xele.Add(ns_xeles);

            XElement zdir_xeles = new XElement("ZDirectionSignal");
            zdir_xeles.SetValue(zdirsignal.Text);
            zdir_xeles.SetAttributeValue("Enable", zdirused);
            zdir_xeles.SetAttributeValue("Pole", (int)zdirpole);
            xele.Add(zdir_xeles);

            // Mode and direction are attributes of the unit element itself, not child elements, so
            // Load looks them up with Attribute rather than Element.
            xele.SetAttributeValue("ReturnZeroMode", (int)retzeromode);
            xele.SetAttributeValue("DefaultReturnZeroDirection", (int)defretzerodir);
        }

        /// <summary>
        /// Each child element and each top-level attribute is optional; when one is missing, its
        /// fields keep the values they had before the call. Inside an element that is present, the
        /// Pole attribute (and Enable for the optional signals) must exist and parse. Otherwise the
        /// .Value access, int.Parse or bool.Parse throws.
        /// </summary>
        public override void Load(XElement xele)
        {
            base.Load(xele);
            // New models are built before reading, so a missing element leaves its signal as a
            // freshly built model rather than keeping the previous text.
            originsignal = new ValueModel(this, new ValueFormat("OS", ValueModel.Types.BOOL, true, false, 0,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "原点信号", "Origin Signal"));
            poslimsignal = new ValueModel(this, new ValueFormat("PS", ValueModel.Types.BOOL, true, false, 1,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "正极限信号信号", "Positive Limitation Signal"));
            neglimsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 2,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "负极限信号信号", "Negative Limitation Signal"));
            zdirsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 3,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "Z向信号", "Z-Direction Signal"));

            var eles = xele.Element("OriginSignal");
            if (eles != null)
            {
                originsignal.Text = eles.Value;
                // A number outside the enum, such as 7, is cast to Poles without a range check.
                originpole = (ZRNRModel.Poles)int.Parse(eles.Attribute("Pole").Value);
            }
            eles = xele.Element("PositiveLimitationSignal");
            if (eles != null)
            {
                poslimsignal.Text = eles.Value;
                poslimused = bool.Parse(eles.Attribute("Enable").Value);
                poslimpole = (ZRNRModel.Poles)int.Parse(eles.Attribute("Pole").Value);
            }
            eles = xele.Element("NegativeLimitationSignal");
            if (eles != null)
            {
                neglimsignal.Text = eles.Value;
                neglimused = bool.Parse(eles.Attribute("Enable").Value);
                neglimpole = (ZRNRModel.Poles)int.Parse(eles.Attribute("Pole").Value);
            }
            eles = xele.Element("ZDirectionSignal");
            if(eles != null)
            {
                zdirsignal.Text = eles.Value;
                zdirused = bool.Parse(eles.Attribute("Enable").Value);
                zdirpole = (ZRNRModel.Poles)int.Parse(eles.Attribute("Pole").Value);
            }

            // Unlike the attributes inside the signal elements, a missing mode or direction
            // attribute is skipped without error.
            var attr = default(XAttribute);

            attr = xele.Attribute("ReturnZeroMode");
            if(attr != null)
            {
                retzeromode = (ZRNRModel.ReturnZeroModes)int.Parse(attr.Value);
            }

            attr = xele.Attribute("DefaultReturnZeroDirection");
            if(attr != null)
            {
                defretzerodir = (ZRNRModel.DefaultReturnZeroDirections)int.Parse(attr.Value);
            }
        }

        /// <summary>
        /// After the base record comes a 4-byte length and then each signal in turn. The three
        /// optional signals start with a bool byte. Each signal then has its pole byte, a 4-byte
        /// text length and the text bytes. The record ends with the mode byte and the direction
        /// byte.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            // The length counts everything after this length field. For the origin that is 1 pole
            // byte plus 4 length bytes plus the text. Each other signal adds one more flag byte.
            // The final 2 bytes hold mode and direction. Example: if each text takes 2 bytes,
            // attr_len is (5+2)+(6+2)+(6+2)+(6+2)+2 = 33.
            int attr_len = 0;
            attr_len += 5 + ValueConverter.GetLength(originsignal.Text);
            attr_len += 6 + ValueConverter.GetLength(poslimsignal.Text);
            attr_len += 6 + ValueConverter.GetLength(neglimsignal.Text);
            attr_len += 6 + ValueConverter.GetLength(zdirsignal.Text);
            attr_len += 2;
            writer.Write(attr_len);
            // Enums are narrowed to one byte here to match the ReadByte calls in Load.
            writer.Write((byte)originpole);
            writer.Write(ValueConverter.GetLength(originsignal.Text));
            writer.Write(ValueConverter.GetBytes(originsignal.Text, false));

            writer.Write(poslimused);
            writer.Write((byte)poslimpole);
            writer.Write(ValueConverter.GetLength(poslimsignal.Text));
            writer.Write(ValueConverter.GetBytes(poslimsignal.Text, false));

            writer.Write(neglimused);
            writer.Write((byte)neglimpole);
            writer.Write(ValueConverter.GetLength(neglimsignal.Text));
            writer.Write(ValueConverter.GetBytes(neglimsignal.Text, false));

            writer.Write(zdirused);
            writer.Write((byte)zdirpole);
            writer.Write(ValueConverter.GetLength(zdirsignal.Text));
            writer.Write(ValueConverter.GetBytes(zdirsignal.Text, false));

            writer.Write((byte)retzeromode);
            writer.Write((byte)defretzerodir);
        }

        /// <summary>
        /// The attr_len parameter goes to the base and is then overwritten by this record's own
        /// length prefix. Each block subtracts the bytes it consumed, using the same counts as
        /// Save.
        /// </summary>
        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader,attr_len);
            originsignal = new ValueModel(this, new ValueFormat("OS", ValueModel.Types.BOOL, true, false, 0,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "原点信号", "Origin Signal"));
            poslimsignal = new ValueModel(this, new ValueFormat("PS", ValueModel.Types.BOOL, true, false, 1,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "正极限信号信号", "Positive Limitation Signal"));
            neglimsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 2,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "负极限信号信号", "Negative Limitation Signal"));
            zdirsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 3,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "Z向信号", "Z-Direction Signal"));
            attr_len = reader.ReadInt32();
            int len = 0;

            originpole = (ZRNRModel.Poles)reader.ReadByte();
            len = reader.ReadInt32();
            originsignal.Text = ValueConverter.ParseToString(reader.ReadBytes(len), false);
            attr_len -= (5 + len);

            poslimused = reader.ReadBoolean();
            poslimpole = (ZRNRModel.Poles)reader.ReadByte();
            len = reader.ReadInt32();
            poslimsignal.Text = ValueConverter.ParseToString(reader.ReadBytes(len), false);
            attr_len -= (6 + len);

            neglimused = reader.ReadBoolean();
            neglimpole = (ZRNRModel.Poles)reader.ReadByte();
            len = reader.ReadInt32();
            neglimsignal.Text = ValueConverter.ParseToString(reader.ReadBytes(len), false);
            attr_len -= (6 + len);

            zdirused = reader.ReadBoolean();
            zdirpole = (ZRNRModel.Poles)reader.ReadByte();
            len = reader.ReadInt32();
            zdirsignal.Text = ValueConverter.ParseToString(reader.ReadBytes(len), false);
            attr_len -= (6 + len);

            retzeromode = (ZRNRModel.ReturnZeroModes)reader.ReadByte();
            defretzerodir = (ZRNRModel.DefaultReturnZeroDirections)reader.ReadByte();
            attr_len -= 2;

            // Bytes beyond the known fields are read and dropped, so the reader ends at the end of
            // the record. If the record holds fewer bytes than were consumed, attr_len goes
            // negative and nothing is skipped.
            if(attr_len > 0)
            {
                reader.ReadBytes(attr_len);
            }
        }

        /// <summary>
        /// Allocates a ZRNR header and stores its pointer in lpArgs at the index equal to the
        /// number of children. It then fills in flags, poles, mode, direction and the four signal
        /// strings in string slots 0 to 3.
        /// </summary>
        public override void Save(LadderUnitHeader header)
        {
            base.Save(header);
            var lph = FileFormat.AllocHeader(FileHeaderTypes.ZRNR);
            var rh = (ZRNRHeader)lph.Header;
            header.lpArgs[Children.Count()] = lph.LPHeader;
            rh.dwFlag = 0;
            // Bit 0 marks the positive limit, bit 1 the negative limit and bit 2 the Z-direction
            // signal. Example: positive and Z enabled with negative disabled gives dwFlag 0x5.
            rh.dwFlag |= poslimused ? 0x00000001U : 0;
            rh.dwFlag |= neglimused ? 0x00000002U : 0;
            rh.dwFlag |= zdirused   ? 0x00000004U : 0;
            rh.bPositivePole = (byte)poslimpole;
            rh.bNegativePole = (byte)neglimpole;
            rh.bZeroPole     = (byte)zdirpole;
            rh.bReturnZero   = (byte)retzeromode;
            rh.bReturnZeroDirection = (byte)defretzerodir;
            FileFormat.AllocHeaderString(rh, 0, originsignal.Text);
            FileFormat.AllocHeaderString(rh, 1, poslimsignal.Text);
            FileFormat.AllocHeaderString(rh, 2, neglimsignal.Text);
            FileFormat.AllocHeaderString(rh, 3, zdirsignal.Text);
            // Only ZRNRHeader_2_2_66 has a field for the origin pole. With any other ZRNRHeader
            // the origin pole is not stored.
            if(rh is ZRNRHeader_2_2_66)
            {
                ((ZRNRHeader_2_2_66)rh).bOriginPole = (byte)originpole;
            }
        }

        public override void Load(LadderUnitHeader header)
        {
            base.Load(header);
            // Subtracts a short and an int from the header size and divides by 4 to count the
            // 4-byte argument slots. The ZRNR header is then read from the last of them. Example:
            // a HeaderSize of 26 gives (26 - 2 - 4) / 4 = 5, so lpArgs[4] is read.
            int index = (header.HeaderSize - sizeof(short) - sizeof(int)) / 4;
            originsignal = new ValueModel(this, new ValueFormat("OS", ValueModel.Types.BOOL, true, false, 0,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "原点信号", "Origin Signal"));
            poslimsignal = new ValueModel(this, new ValueFormat("PS", ValueModel.Types.BOOL, true, false, 1,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "正极限信号信号", "Positive Limitation Signal"));
            neglimsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 2,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "负极限信号信号", "Negative Limitation Signal"));
            zdirsignal = new ValueModel(this, new ValueFormat("NS", ValueModel.Types.BOOL, true, false, 3,
                new Regex[] { ValueModel.VerifyBitRegex5 }, null, "Z向信号", "Z-Direction Signal"));
            var rh = (ZRNRHeader)FileFormat.GetHeader(header.lpArgs[index - 1], FileHeaderTypes.ZRNR);
            poslimused = (rh.dwFlag & 0x00000001U) != 0;
            neglimused = (rh.dwFlag & 0x00000002U) != 0;
            zdirused = (rh.dwFlag & 0x00000004U) != 0;
            poslimpole = (ZRNRModel.Poles)rh.bPositivePole;
            neglimpole = (ZRNRModel.Poles)rh.bNegativePole;
            zdirpole = (ZRNRModel.Poles)rh.bZeroPole;
            retzeromode = (ZRNRModel.ReturnZeroModes)rh.bReturnZero;
            defretzerodir = (ZRNRModel.DefaultReturnZeroDirections)rh.bReturnZeroDirection;
            originsignal.Text  = FileFormat.GetString(rh.spOrigin);
            poslimsignal.Text  = FileFormat.GetString(rh.spPositive);
            neglimsignal.Text  = FileFormat.GetString(rh.spNegative);
            zdirsignal.Text    = FileFormat.GetString(rh.spZero);
            // When the header is not a ZRNRHeader_2_2_66, originpole is not read and keeps its
            // previous value.
            if(rh is ZRNRHeader_2_2_66)
            {
                var rh66 = (ZRNRHeader_2_2_66)rh;
                originpole = (ZRNRModel.Poles)rh66.bOriginPole;
            }
        }

        /// <summary>
        /// Builds a new unit on the same parent and copies position, instruction arguments and
        /// every setting. Signal texts are copied into the clone's own signal models rather than
        /// sharing this unit's models.
        /// </summary>
        public ZRNRModel Clone()
        {
            ZRNRModel _clone = new ZRNRModel(Parent);
            _clone.X = X;
            _clone.Y = Y;
            _clone.InstArgs = InstArgs;
            // The clone's constructor registered it with default "X0" signals. It is taken out of
            // the value manager while the settings are copied and added back afterwards, so it is
            // registered again holding the copied values.
            if (_clone != null && _clone.ValueManager != null) _clone.ValueManager.RemoveZRNR(_clone);
            _clone.OriginPole = OriginPole;
            _clone.OriginSignal.Text = OriginSignal.Text;
            _clone.PosLimUsed = PosLimUsed;
            _clone.PosLimPole = PosLimPole;
            _clone.PosLimSignal.Text = PosLimSignal.Text;
            _clone.NegLimUsed = NegLimUsed;
            _clone.NegLimPole = NegLimPole;
            _clone.NegLimSignal.Text = NegLimSignal.Text;
            _clone.ZDirUsed = ZDirUsed;
            _clone.ZDirPole = ZDirPole;
            _clone.ZDirSignal.Text = ZDirSignal.Text;
            _clone.RetZeroMode = RetZeroMode;
            _clone.DefRetZeroDir = DefRetZeroDir;
            if (_clone != null && _clone.ValueManager != null) _clone.ValueManager.AddZRNR(_clone);
            return _clone;
        }
    }
}
