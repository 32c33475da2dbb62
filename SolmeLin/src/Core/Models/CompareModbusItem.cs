/*
 * Keeps a read-only copy of one Modbus row, taken from a ModbusItem when a CompareModbusModel
 * builds its children. The constructor copies every field once, and after that every setter
 * ignores what it is given, so the copy cannot drift from what it held at construction. HandleCode
 * turns the stored index into a label from a fixed table built from resource strings. Dispose
 * drops the parent and the string fields, while the two integer fields keep their values.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    public class CompareModbusItem : IModbusItem
    {
        /// <summary>
        /// Builds a new 12-entry array on every read, and an entry's position is the handle code
        /// index. For example, index 3 gives the 0x03 label formatted with Read_DWord. Codes 0x03,
        /// 0x04, 0x06 and 0x10 each appear twice, once for word and once for double word, so the
        /// index tells them apart and the hex code alone does not.
        /// </summary>
        internal static string[] SELECTEDHANDLECODES
        {
            get
            {
                return new string[] {
                    string.Format("0x01({0})({1})", Properties.Resources.Read_Bit, Properties.Resources.Modbus_ReadCoil),
                    string.Format("0x02({0})({1})", Properties.Resources.Read_Bit, Properties.Resources.Modbus_ReadDisperse),
                    string.Format("0x03({0})({1})", Properties.Resources.Read_Word, Properties.Resources.Modbus_ReadHold),
                    string.Format("0x03({0})({1})", Properties.Resources.Read_DWord, Properties.Resources.Modbus_ReadHold),
                    string.Format("0x04({0})({1})", Properties.Resources.Read_Word, Properties.Resources.Modbus_ReadInput),
                    string.Format("0x04({0})({1})", Properties.Resources.Read_DWord, Properties.Resources.Modbus_ReadInput),
                    string.Format("0x05({0})({1})", Properties.Resources.Write_Bit, Properties.Resources.Modbus_WriteSingleCoil),
                    string.Format("0x06({0})({1})", Properties.Resources.Write_Word, Properties.Resources.Modbus_WriteSingleValue),
                    string.Format("0x06({0})({1})", Properties.Resources.Write_DWord, Properties.Resources.Modbus_WriteSingleValue),
                    string.Format("0x0F({0})({1})", Properties.Resources.Write_Bits, Properties.Resources.Modbus_WriteMultipleCoil),
                    string.Format("0x10({0})({1})", Properties.Resources.Write_Words, Properties.Resources.Modbus_WriteMultipleValue),
                    string.Format("0x10({0})({1})", Properties.Resources.Write_DWords, Properties.Resources.Modbus_WriteMultipleValue)
                };
            }
        }

        private bool isdisposed;
        private CompareModbusModel parent;

        private int itemid;
        private string slaveid;
        private int handlecodeindex;
        private string slaveregister;
        private string slavecount;
        private string masteregister;

        /// <summary>
        /// Copies each value from the prototype, so that later edits to the prototype's fields do
        /// not show here.
        /// </summary>
        public CompareModbusItem(CompareModbusModel _parent, ModbusItem _prototype)
        {
            parent = _parent;
            // An ItemID that is not a number, such as "x2", gives 0.
            int.TryParse(_prototype.ItemID, out itemid);
            slaveid = _prototype.SlaveID;
            handlecodeindex = _prototype.HandleCodeIndex;
            slaveregister = _prototype.SlaveRegister;
            slavecount = _prototype.SlaveCount;
            masteregister = _prototype.MasteRegister;
        }

        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        /// <summary>
        /// A second call returns at once. After the first call, Parent, SlaveID, SlaveRegister,
        /// SlaveCount and MasteRegister return null, while ItemID and HandleCodeIndex keep their
        /// values.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            parent = null;
            slaveid = null;
            slaveregister = null;
            slavecount = null;
            masteregister = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CompareModbusModel Parent
        {
            get { return parent; }
        }

        IModel IModel.Parent
        {
            get { return Parent; }
        }

        Shell.Models.IViewModel IModel.View
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// The setter discards the value, and the same holds for every setter in this class.
        /// </summary>
        public int ItemID
        {
            get { return itemid; }
            set { }
        }

        /// <summary>
        /// Gives the string form of the parsed number, so a prototype ItemID of "x2" reads back
        /// here as "0".
        /// </summary>
        string IModbusItem.ItemID
        {
            get { return itemid.ToString(); }
            set { }
        }

        public string SlaveID
        {
            get { return slaveid; }
            set { }
        }

        public int HandleCodeIndex
        {
            get { return handlecodeindex; }
            set { }
        }

        public string HandleCode
        {
            get {
                // An index outside 0 to 11, such as -1 or 12, gives an empty string and does not
                // throw.
                if (handlecodeindex < 0 || handlecodeindex >= SELECTEDHANDLECODES.Length)
                    return string.Empty;
                return SELECTEDHANDLECODES[handlecodeindex];
            }
            set { }
        }

        public string SlaveRegister
        {
            get { return slaveregister; }
            set { }
        }

        public string SlaveCount
        {
            get { return slavecount; }
            set { }
        }

        public string MasteRegister
        {
            get { return masteregister; }
            set { }
        }

        /// <summary>
        /// These leave the element, writer or reader untouched, so the copy's state comes only from
        /// the constructor.
        /// </summary>
        public void Save(XElement xele) { }
        public void Load(XElement xele) { }
        public void Save(BinaryWriter writer) { }
        public void Load(BinaryReader reader) { }
    }
}
