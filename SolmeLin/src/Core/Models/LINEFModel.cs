/*
 * Models a LINEF polyline unit that adds one FloatLine to the POLYLINEModel state and reports MM
 * as its unit. Each save and load path runs the base part first and then the line, and every Load
 * creates the line when the constructor did not, so the line exists before data is read into it.
 */
using System.Xml.Linq;
using System.IO;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    public class LINEFModel : POLYLINEModel
    {
        /// <summary>
        /// Assigned by the parent-only constructor or, for the other constructors, lazily by
        /// whichever Load runs.
        /// </summary>
        FloatLine line;

        public LINEFModel(LadderNetworkModel _parent):
            base(_parent, LadderUnitModel.Types.LINEF)
        {
            this.line = new FloatLine(this);
        }

        public LINEFModel(LadderNetworkModel _parent, XElement xele):
            base(_parent, xele)
        {
        }

        public LINEFModel(LadderNetworkModel _parent, SolmeLin.Core.Files.LadderUnitHeader header):
            base(_parent, header)
        {
        }

        public LINEFModel(LadderNetworkModel _parent, BinaryReader reader, int attr_len, string type):
            base(_parent, reader, attr_len, type)
        {
        }

        /// <summary>
        /// Disposes the line before the base and returns at once on a repeated call.
        /// </summary>
        public override void Dispose()
        {
            if (this.IsDisposed)
                return;
            this.line.Dispose();
            base.Dispose();
        }

        public override POLYLINEModel.SystemUnits Unit
        {
            get
            {
                return SystemUnits.MM;
            }
        }

        public FloatLine Line { get { return this.line; } }

        public override void Save(XElement xele)
        {
            base.Save(xele);
            XElement _xele = new XElement("Line");
            this.line.Save(_xele);
            xele.Add(_xele);
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            this.line.Save(writer);
        }

        public override void Load(XElement xele)
        {
            base.Load(xele);
            XElement _xele = xele.Element("Line");
            if (this.line == null)
                this.line = new FloatLine(this);
            if (_xele != null)
                this.line.Load(_xele);
        }

        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            if (this.line == null)
                this.line = new FloatLine(this);
            // The line's section starts with an Int32 length and one byte; the byte is read and
            // dropped and the count reduced by one, so FloatLine.Load receives the bytes that
            // remain. Example: a stored length of 25 passes 24.
            int temp_len = reader.ReadInt32();
            reader.ReadByte();
            temp_len--;
            this.line.Load(reader, temp_len);
        }

        /// <summary>
        /// Header path: rebuilds refaddr as an editable word operand S of length 1, then loads the
        /// line only when the header is a LINEFHeader; any other header leaves the line unchanged.
        /// </summary>
        protected override void Load(POLYLINEHeader header)
        {
            this.refaddr = new ValueModel(this, new ValueFormat("S", ValueModel.Types.WORD, true, true, 1, new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyWordRegex3}, null, "映射地址", "Refliction Address"));
            if (this.line == null)
                this.line = new FloatLine(this);
            if (header is LINEFHeader)
            {
                FloatLineHeader _header = (FloatLineHeader)FileFormat.GetHeader(((LINEFHeader)header).lpLine, FileHeaderTypes.LINEF_LINE);
                this.line.Load(_header);
            }
        }

        /// <summary>
        /// Gives the copy its own FloatLine, cloned with the copy as parent, so the two units never
        /// share a line.
        /// </summary>
        public override POLYLINEModel Clone()
        {
            LINEFModel result = (LINEFModel)base.Clone();
            result.line = this.line.Clone(result);
            return result;
        }
    }
}
