/*
 * Holds one Modbus request row as six fields owned by a ModbusModel, raising PropertyChanged on
 * each edit. It writes or reads those six fields in one fixed order, either as XML attributes or
 * to a binary stream. The function code is kept as an index into CompareModbusItem's shared code
 * list, and HandleCode maps between that index and its text. Load assigns the fields directly, so
 * loading raises no change events and replaces the id given to the constructor.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One request row of a Modbus table: which slave station, which function code, which slave
    /// registers and how many, and the master register that sends or receives the data.
    /// </summary>
    public class ModbusItem : IModbusItem
    {
        private bool isdisposed;
        private ModbusModel parent;
        private string itemid;
        private string slaveid;
        /// <summary>
        /// Index into CompareModbusItem.SELECTEDHANDLECODES; 0 selects the first text of that list.
        /// </summary>
        private int handlecodeindex;
        private string slaveregister;
        private string slavecount;
        private string masteregister;

        /// <summary>
        /// A new row numbered _itemid, reading one coil of station 1 from address 0.
        /// </summary>
        public ModbusItem(ModbusModel _parent, int _itemid)
        {
            parent = _parent;
            // Stored as text, so a row created as 3 starts with ItemID "3"; a later Load
            // overwrites it with the stored value.
            itemid = _itemid.ToString();
            slaveid = "1";
            handlecodeindex = 0;
            slaveregister = "0";
            slavecount = "1";
            masteregister = string.Empty;
        }

        public bool IsDisposed { get { return isdisposed; } }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            // Dropping the parent link detaches the row from its table, but handlers on
            // PropertyChanged stay attached.
            parent = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        public ModbusModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }
        /// <summary>
        /// A row keeps no view: the getter returns null and the setter ignores its value.
        /// </summary>
        Shell.Models.IViewModel IModel.View { get { return null; } set { } }

        /// <summary>
        /// The row number, kept as digits.
        /// </summary>
        public string ItemID
        {
            get { return itemid; }
            set { itemid = value; InvokePropertyChanged("ItemID"); }
        }

        public string SlaveID
        {
            get { return slaveid; }
            set { slaveid = value; InvokePropertyChanged("SlaveID"); }
        }

        public int HandleCodeIndex
        {
            get { return handlecodeindex; }
            // Both names are raised because HandleCode is derived from this index. The setter does
            // no range check, and an index outside the list makes HandleCode read as empty.
            set { handlecodeindex = value; InvokePropertyChanged("HandleCodeIndex"); InvokePropertyChanged("HandleCode"); }
        }

        /// <summary>
        /// The text of the function code; setting a text not in the list leaves the code unchanged.
        /// </summary>
        public string HandleCode
        {
            get
            {
                // The function-code texts, in HandleCodeIndex order, are the compare model's list.
                string[] codes = CompareModbusItem.SELECTEDHANDLECODES;
                // Example: with a three-entry list, index 2 gives the third text, while index 3 or
                // -1 gives an empty string.
                return handlecodeindex >= 0 && handlecodeindex < codes.Length ? codes[handlecodeindex] : string.Empty;
            }
            set
            {
                // Array.IndexOf matches with string equality, so the text must match exactly, case
                // included; a null or unknown text gives -1 and the index stays as it was.
                int index = System.Array.IndexOf(CompareModbusItem.SELECTEDHANDLECODES, value);
                if (index >= 0) HandleCodeIndex = index;
            }
        }

        public string SlaveRegister
        {
            get { return slaveregister; }
            set { slaveregister = value; InvokePropertyChanged("SlaveRegister"); }
        }

        public string SlaveCount
        {
            get { return slavecount; }
            set { slavecount = value; InvokePropertyChanged("SlaveCount"); }
        }

        public string MasteRegister
        {
            get { return masteregister; }
            set { masteregister = value; InvokePropertyChanged("MasteRegister"); }
        }

        public void Save(XElement xele)
        {
            // The attribute names match those Load reads. SetAttributeValue with a null value
            // removes the attribute, and Load then reads it back as its default.
            xele.SetAttributeValue("ItemID", itemid);
            xele.SetAttributeValue("SlaveID", slaveid);
            xele.SetAttributeValue("HandleCodeIndex", handlecodeindex);
            xele.SetAttributeValue("SlaveRegister", slaveregister);
            xele.SetAttributeValue("SlaveCount", slavecount);
            xele.SetAttributeValue("MasteRegister", masteregister);
        }

        public void Load(XElement xele)
        {
            // A missing attribute falls back: ItemID to "0", HandleCodeIndex to 0, the other texts
            // to empty. A HandleCodeIndex that is not an integer makes the nullable cast throw.
            itemid = (string)xele.Attribute("ItemID") ?? "0";
            slaveid = (string)xele.Attribute("SlaveID") ?? string.Empty;
            handlecodeindex = (int?)xele.Attribute("HandleCodeIndex") ?? 0;
            slaveregister = (string)xele.Attribute("SlaveRegister") ?? string.Empty;
            slavecount = (string)xele.Attribute("SlaveCount") ?? string.Empty;
            masteregister = (string)xele.Attribute("MasteRegister") ?? string.Empty;
        }

        public void Save(BinaryWriter writer)
        {
            // This write order is the binary layout: Load(BinaryReader) must read the same six
            // values in the same order and types, or every later value in the stream shifts.
            writer.Write(itemid);
            writer.Write(slaveid);
            writer.Write(handlecodeindex);
            writer.Write(slaveregister);
            writer.Write(slavecount);
            writer.Write(masteregister);
        }

        public void Load(BinaryReader reader)
        {
            itemid = reader.ReadString();
            slaveid = reader.ReadString();
            handlecodeindex = reader.ReadInt32();
            slaveregister = reader.ReadString();
            slavecount = reader.ReadString();
            masteregister = reader.ReadString();
        }
    }
}
