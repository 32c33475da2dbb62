/*
 * Models a ladder unit of type HMIPLINE that holds a plane ID and thirteen named address operands,
 * each a ValueModel of word or bit type with a default address. Initialize builds the operands and
 * their defaults, and the parent-only constructor, both Load overloads and, through that
 * constructor, Clone depend on it so each operand object exists before its Text is set. Two
 * persistence paths carry the same data in the same operand order: a length-prefixed binary record
 * after the base unit's data, and an argument header stored in the unit header's argument table. A
 * change to the operand list has to be made in Initialize, both Save methods, both Load methods
 * and Clone together.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using SolmeLin.Core.Files;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Reports itself as a PLS table and passes itself as the parent of every operand it creates.
    /// </summary>
    public class HMIPLINEModel : LadderUnitModel
    {
        /// <summary>
        /// Plane identifier, written to the binary record as a 16-bit value and to the argument
        /// header as dwPlaneID.
        /// </summary>
        int planeid;
        /// <summary>
        /// The thirteen operand fields are assigned only in Initialize; until it runs they are
        /// null, so a unit built by a constructor that skips it needs a Load call before its
        /// operand properties are used.
        /// </summary>
        ValueModel motionplot;
        ValueModel autoswitch;
        ValueModel nextbit;
        ValueModel prevbit;
        ValueModel destaddr;
        ValueModel savetofile;
        ValueModel exportfile;
        ValueModel fileaddr;
        ValueModel filefirst;
        ValueModel refreshindex;
        ValueModel clearindex;
        ValueModel deleteindex;
        ValueModel endindex;
        /// <summary>
        /// Fresh unit: Initialize gives PlaneID 0 and the default addresses.
        /// </summary>
        public HMIPLINEModel(LadderNetworkModel _parent)
            : base(_parent, LadderUnitModel.Types.HMIPLINE)
        {
            this.Initialize();
        }

        /// <summary>
        /// Builds from an XML element through the base constructor only; Initialize is not called
        /// here.
        /// </summary>
        public HMIPLINEModel(LadderNetworkModel _parent, XElement _xele)
            : base(_parent, _xele)
        {

        }

        /// <summary>
        /// Builds from a binary stream through the base constructor only; the operands get values
        /// when Load(BinaryReader, int) runs, which calls Initialize before reading.
        /// </summary>
        public HMIPLINEModel(LadderNetworkModel _parent, BinaryReader br, int attr_len,string type)
            : base(_parent, br, attr_len,type)
        {
        }

        /// <summary>
        /// Builds from a unit header through the base constructor only; Load(LadderUnitHeader) is
        /// what resets and fills the operands.
        /// </summary>
        public HMIPLINEModel(LadderNetworkModel _parent, LadderUnitHeader _header)
            : base(_parent, _header)
        {
        }

        /// <summary>
        /// Replaces every operand with a new ValueModel and sets PlaneID to 0, dropping whatever
        /// was there; both Load methods call it first, so values from an earlier load never leak
        /// into the next one.
        /// </summary>
        protected void Initialize()
        {
            this.planeid = 0;
            // Word operands (MP, TA, FA, FF) are checked with VerifyWordRegex3 and bit operands
            // with VerifyBitRegex9; all thirteen formats are indexers, not editable, of length 0,
            // with an empty default and a Chinese and an English label.
            this.motionplot = new ValueModel(this, new ValueFormat(
                "MP",//Name
                ValueModel.Types.WORD,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyWordRegex3}, 
                string.Empty,//DefaultValue
                "运动至点", 
                "Motion to plot"));
            this.autoswitch = new ValueModel(this, new ValueFormat(
                "AS",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9},
                string.Empty,//DefaultValue
                "手动自动切换", 
                "Switch HANDLE/AUTO"));
            this.nextbit = new ValueModel(this, new ValueFormat(
                "NB",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9}, 
                string.Empty,//DefaultValue
                "手动下一点位", 
                "Handle to next"));
            this.prevbit = new ValueModel(this, new ValueFormat("PB",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9}, 
                string.Empty,//DefaultValue
                "手动上一点位", 
                "Handle to previous"));
            this.destaddr = new ValueModel(this, new ValueFormat(
                "TA",//Name
                ValueModel.Types.WORD,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyWordRegex3}, 
                string.Empty,//DefaultValue
                "终点坐标显示地址",
                "Destination displayed address"));
            this.savetofile = new ValueModel(this, new ValueFormat(
                "SF",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9}, 
                string.Empty,//DefaultValue
                "保存终点坐标至文件位",
                "Save destination to file"));
            this.exportfile = new ValueModel(this, new ValueFormat(
                "EF",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9},
                string.Empty,//DefaultValue
                "导出选中文件位",
                "Export file of selected index"));
            this.fileaddr = new ValueModel(this, new ValueFormat(
                "FA",//Name
                ValueModel.Types.WORD,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyWordRegex3}, 
                string.Empty,//DefaultValue
                "选中文件地址",
                "Selected file index"));
            this.filefirst = new ValueModel(this, new ValueFormat(
                "FF",//Name
                ValueModel.Types.WORD,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyWordRegex3},
                string.Empty,//DefaultValue
                "文件信息参数输出首地址",
                "File argument output first address"));
            this.refreshindex = new ValueModel(this, new ValueFormat(
                "FI",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9}, 
                string.Empty,//DefaultValue
                "刷新文件列表位",
                "Refreshed file index"));
            this.clearindex = new ValueModel(this, new ValueFormat(
                "CI",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9}, 
                string.Empty,//DefaultValue
                "清空所有文件位",
                "Cleared all files"));
            this.deleteindex = new ValueModel(this, new ValueFormat(
                "DI",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9}, 
                string.Empty,//DefaultValue
                "删除选中文件位",
                "Delete selected file"));
            this.endindex = new ValueModel(this, new ValueFormat(
                "EL",//Name
                ValueModel.Types.BOOL,//Type
                true,//IsIndexer
                false,//IsEditable
                0,//Length
                new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex9}, 
                string.Empty,//DefaultValue
                "结束标志位",
                "End label"));
            // Defaults put the word operands on D0 to D3 and the bit operands on M0 to M8 in
            // declaration order, so a new unit starts with thirteen distinct addresses.
            this.motionplot.Text = "D0";
            this.autoswitch.Text = "M0";
            this.nextbit.Text = "M1";
            this.prevbit.Text = "M2";
            this.destaddr.Text = "D1";
            this.savetofile.Text = "M3";
            this.exportfile.Text = "M4";
            this.fileaddr.Text = "D2";
            this.filefirst.Text = "D3";
            this.refreshindex.Text = "M5";
            this.clearindex.Text = "M6";
            this.deleteindex.Text = "M7";
            this.endindex.Text = "M8";
        }

        #region PROPERTIES
        /// <summary>
        /// Always true for this unit type.
        /// </summary>
        public override bool IsPLSTable
        {
            get { return true; }
        }

        /// <summary>
        /// Setting raises PropertyChanged for PlaneID; the Load methods write the field directly,
        /// so loading raises no notification.
        /// </summary>
        public int PlaneID
        {
            get { return this.planeid; }
            set 
            { 
                this.planeid = value; 
                this.InvokePropertyChanged("PlaneID");
            }
        }

        /// <summary>
        /// The operand properties are get-only: callers change an operand through its Text, and
        /// Clone depends on this by setting Text on the objects Initialize created.
        /// </summary>
        public ValueModel MotionPlot
        {
            get { return this.motionplot; }
        }

        public ValueModel AutoSwitch
        {
            get { return this.autoswitch; }
        }

        public ValueModel NextBit
        {
            get { return this.nextbit; }
        }

        public ValueModel PrevBit
        {
            get { return this.prevbit; }
        }

        public ValueModel DestAddr
        {
            get { return this.destaddr; }
        }

        public ValueModel SaveToFile
        {
            get { return this.savetofile; }
        }

        public ValueModel ExportFile
        {
            get { return this.exportfile; }
        }

        public ValueModel FileAddr
        {
            get { return this.fileaddr; }
        }

        public ValueModel FileFirst
        {
            get { return this.filefirst; }
        }

        public ValueModel RefreshIndex
        {
            get { return this.refreshindex; }
        }

        public ValueModel ClearIndex
        {
            get { return this.clearindex; }
        }

        public ValueModel DeleteIndex
        {
            get { return this.deleteindex; }
        }

        public ValueModel EndIndex
        {
            get { return this.endindex; }
        }
        #endregion
        #region LOAD and SAVE METHODS
        /// <summary>
        /// Writes the base unit, then an Int32 byte count, PlaneID in two bytes, and the thirteen
        /// operands each as an Int32 length followed by its bytes, in the order Load(BinaryReader,
        /// int) reads them.
        /// </summary>
        public override void Save(System.IO.BinaryWriter writer)
        {
            base.Save(writer);
            // The count covers everything written after it: 2 bytes for PlaneID plus 4 + text
            // length per operand. Example: if GetLength returns 2 for every operand, length = 2 +
            // 13 × (4 + 2) = 80.
            int length = 0;
            length += 2;
            length += 4 + ValueConverter.GetLength(this.motionplot.Text);
            length += 4 + ValueConverter.GetLength(this.autoswitch.Text);
            length += 4 + ValueConverter.GetLength(this.nextbit.Text);
            length += 4 + ValueConverter.GetLength(this.prevbit.Text);
            length += 4 + ValueConverter.GetLength(this.destaddr.Text);
            length += 4 + ValueConverter.GetLength(this.savetofile.Text);
            length += 4 + ValueConverter.GetLength(this.exportfile.Text);
            length += 4 + ValueConverter.GetLength(this.fileaddr.Text);
            length += 4 + ValueConverter.GetLength(this.filefirst.Text);
            length += 4 + ValueConverter.GetLength(this.refreshindex.Text);
            length += 4 + ValueConverter.GetLength(this.clearindex.Text);
            length += 4 + ValueConverter.GetLength(this.deleteindex.Text);
            length += 4 + ValueConverter.GetLength(this.endindex.Text);
            writer.Write(length);
            // The UInt16 cast keeps only the low 16 bits of planeid; Load reads those two bytes
            // back with ReadInt16.
            writer.Write((UInt16)this.planeid);

            // Operands go out in the same order as the count above and as Load; the written length
            // must equal the number of bytes GetBytes emits, because Load reads exactly that many
            // bytes for the text.
            writer.Write(ValueConverter.GetLength(this.motionplot.Text));
            writer.Write(ValueConverter.GetBytes(this.motionplot.Text));
            writer.Write(ValueConverter.GetLength(this.autoswitch.Text));
            writer.Write(ValueConverter.GetBytes(this.autoswitch.Text));
            writer.Write(ValueConverter.GetLength(this.nextbit.Text));
            writer.Write(ValueConverter.GetBytes(this.nextbit.Text));
            writer.Write(ValueConverter.GetLength(this.prevbit.Text));
            writer.Write(ValueConverter.GetBytes(this.prevbit.Text));
            writer.Write(ValueConverter.GetLength(this.destaddr.Text));
            writer.Write(ValueConverter.GetBytes(this.destaddr.Text));
            writer.Write(ValueConverter.GetLength(this.savetofile.Text));
            writer.Write(ValueConverter.GetBytes(this.savetofile.Text));
            writer.Write(ValueConverter.GetLength(this.exportfile.Text));
            writer.Write(ValueConverter.GetBytes(this.exportfile.Text));
            writer.Write(ValueConverter.GetLength(this.fileaddr.Text));
            writer.Write(ValueConverter.GetBytes(this.fileaddr.Text));
            writer.Write(ValueConverter.GetLength(this.filefirst.Text));
            writer.Write(ValueConverter.GetBytes(this.filefirst.Text));
            writer.Write(ValueConverter.GetLength(this.refreshindex.Text));
            writer.Write(ValueConverter.GetBytes(this.refreshindex.Text));
            writer.Write(ValueConverter.GetLength(this.clearindex.Text));
            writer.Write(ValueConverter.GetBytes(this.clearindex.Text));
            writer.Write(ValueConverter.GetLength(this.deleteindex.Text));
            writer.Write(ValueConverter.GetBytes(this.deleteindex.Text));
            writer.Write(ValueConverter.GetLength(this.endindex.Text));
            writer.Write(ValueConverter.GetBytes(this.endindex.Text));
        }

        /// <summary>
        /// Reads the record Save(BinaryWriter) writes: after the base data it resets the operands
        /// through Initialize, then reads the byte count, PlaneID and each length-prefixed operand
        /// text.
        /// </summary>
        public override void Load(System.IO.BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            this.Initialize();
            // length holds how many bytes of this record are still unread and is reduced as each
            // part is consumed.
            int length = reader.ReadInt32();
            int strlen = 0;
            this.planeid = reader.ReadInt16();
            length -= 2;
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.motionplot.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.autoswitch.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.nextbit.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.prevbit.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.destaddr.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.savetofile.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.exportfile.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.fileaddr.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.filefirst.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.refreshindex.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.clearindex.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.deleteindex.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            strlen = reader.ReadInt32();
            length -= 4 + strlen;
            this.endindex.Text = ValueConverter.ParseToString(reader.ReadBytes(strlen));
            // Bytes left after the thirteen operands are skipped so the reader ends at the end of
            // this record; with the count Save writes, length is 0 here and nothing is skipped,
            // and a negative remainder skips nothing.
            if (length > 0)
            {
                reader.ReadBytes(length);
            }
        }

        /// <summary>
        /// Header form: allocates an HMIPLINE_ARGUMENT header, registers it in the unit header's
        /// argument table, then copies PlaneID and the thirteen operand strings into slots 0 to 12.
        /// </summary>
        public override void Save(LadderUnitHeader header)
        {
            base.Save(header);
            LocatedFileHeader pHeader = FileFormat.AllocHeader(FileHeaderTypes.HMIPLINE_ARGUMENT);
            HMIPLINELadderArgumentHeader pCvtHeader = (HMIPLINELadderArgumentHeader)pHeader.Header;
            // The slot index is the child count, the entry after the children's entries;
            // Load(LadderUnitHeader) reads the same index, so the child count must match between
            // saving and loading.
            header.lpArgs[this.Children.Count()] = pHeader.LPHeader;
            pCvtHeader.dwPlaneID = planeid;
            // Slot numbers follow the operand order used by the binary record and by Initialize.
            FileFormat.AllocHeaderString(pCvtHeader, 0, this.motionplot.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 1, this.autoswitch.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 2, this.nextbit.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 3, this.prevbit.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 4, this.destaddr.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 5, this.savetofile.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 6, this.exportfile.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 7, this.fileaddr.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 8, this.filefirst.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 9, this.refreshindex.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 10, this.clearindex.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 11, this.deleteindex.Text);
            FileFormat.AllocHeaderString(pCvtHeader, 12, this.endindex.Text);
        }

        /// <summary>
        /// Resets the operands through Initialize, fetches the argument header from the child-count
        /// slot as HMIPLINE_ARGUMENT, then copies PlaneID and each operand string out of its named
        /// field.
        /// </summary>
        public override void Load(LadderUnitHeader header)
        {
            base.Load(header);
            this.Initialize();
            HMIPLINELadderArgumentHeader pCvtHeader = (HMIPLINELadderArgumentHeader)FileFormat.GetHeader(header.lpArgs[this.Children.Count()], FileHeaderTypes.HMIPLINE_ARGUMENT);
            this.planeid = pCvtHeader.dwPlaneID;
            this.motionplot.Text = FileFormat.GetString(pCvtHeader.spMotionPlot);
            this.autoswitch.Text = FileFormat.GetString(pCvtHeader.spAutoSwitch);
            this.nextbit.Text = FileFormat.GetString(pCvtHeader.spNextBit);
            this.prevbit.Text = FileFormat.GetString(pCvtHeader.spPrevBit);
            this.destaddr.Text = FileFormat.GetString(pCvtHeader.spDestAddr);
            this.savetofile.Text = FileFormat.GetString(pCvtHeader.spSaveToFile);
            this.exportfile.Text = FileFormat.GetString(pCvtHeader.spExportFile);
            this.fileaddr.Text = FileFormat.GetString(pCvtHeader.spFileAddr);
            this.filefirst.Text = FileFormat.GetString(pCvtHeader.spFileFirst);
            this.refreshindex.Text = FileFormat.GetString(pCvtHeader.spRefreshIndex);
            this.clearindex.Text = FileFormat.GetString(pCvtHeader.spClearIndex);
            this.deleteindex.Text = FileFormat.GetString(pCvtHeader.spDeleteIndex);
            this.endindex.Text = FileFormat.GetString(pCvtHeader.spEndIndex);
        }
        #endregion
        /// <summary>
        /// Builds the copy through the parent-only constructor, so Initialize has made fresh
        /// operands; the initializer then copies X, Y, PlaneID (raising its notification) and each
        /// operand's Text. Only Text is copied, so the copy shares no ValueModel with this unit.
        /// </summary>
        public HMIPLINEModel Clone()
        {
            return new HMIPLINEModel(this.Parent)
            {
                X = this.X,
                Y = this.Y,
                PlaneID = this.PlaneID,
                MotionPlot = { Text = this.MotionPlot.Text },
                AutoSwitch = { Text = this.AutoSwitch.Text },
                NextBit = { Text = this.NextBit.Text },
                PrevBit = { Text = this.PrevBit.Text },
                DestAddr = { Text = this.DestAddr.Text },
                SaveToFile = { Text = this.SaveToFile.Text },
                ExportFile = { Text = this.ExportFile.Text },
                FileAddr = { Text = this.FileAddr.Text },
                FileFirst = { Text = this.FileFirst.Text },
                RefreshIndex = { Text = this.RefreshIndex.Text },
                ClearIndex = { Text = this.ClearIndex.Text },
                DeleteIndex = { Text = this.DeleteIndex.Text },
                EndIndex = { Text = this.EndIndex.Text }
            };
        }
    }
}
