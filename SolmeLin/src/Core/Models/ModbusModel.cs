/*
 * Keeps a named table of Modbus rows and owns its ModbusItem children, disposing them along with
 * itself. Saving writes the table's key, name and comment, then each row through the row's own
 * Save, as nested Item elements or as a count followed by the rows. Loading clears the list first
 * and creates each row with this table as its parent, so stored rows replace the current ones
 * rather than being merged with them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A named Modbus request table; its rows are sent in list order.
    /// </summary>
    public class ModbusModel : IModbusModel
    {
        private bool isdisposed;
        private ModbusTableModel parent;
        private int keyid;
        private string name;
        private string comment;
        /// <summary>
        /// Raises CollectionChanged on adds and removes; Children hands out this live collection,
        /// not a copy.
        /// </summary>
        private ObservableCollection<ModbusItem> children;

        public ModbusModel(ModbusTableModel _parent, int _keyid, string _name)
        {
            parent = _parent;
            keyid = _keyid;
            name = _name;
            comment = string.Empty;
            children = new ObservableCollection<ModbusItem>();
        }

        public bool IsDisposed { get { return isdisposed; } }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            // Rows are disposed before the list is emptied, which also clears each row's link back
            // to this table.
            foreach (ModbusItem item in children)
                item.Dispose();
            children.Clear();
            parent = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        public ModbusTableModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }
        Shell.Models.IViewModel IModel.View { get { return null; } set { } }

        public int KeyID { get { return keyid; } }

        public string Name
        {
            get { return name; }
            set { name = value; InvokePropertyChanged("Name"); }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; InvokePropertyChanged("Comment"); }
        }

        public IList<ModbusItem> Children { get { return children; } }
        IEnumerable<IModbusItem> IModbusModel.Children { get { return children; } }

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("KeyID", keyid);
            xele.SetAttributeValue("Name", name);
            xele.SetAttributeValue("Comment", comment);
            foreach (ModbusItem item in children)
            {
                XElement xitem = new XElement("Item");
                item.Save(xitem);
                xele.Add(xitem);
            }
        }

        public void Load(XElement xele)
        {
            keyid = (int?)xele.Attribute("KeyID") ?? 0;
            name = (string)xele.Attribute("Name") ?? string.Empty;
            comment = (string)xele.Attribute("Comment") ?? string.Empty;
            children.Clear();
            foreach (XElement xitem in xele.Elements("Item"))
            {
                // The number passed here only seeds the row: item.Load replaces it with the stored
                // ItemID, or "0" when the attribute is missing.
                ModbusItem item = new ModbusItem(this, children.Count);
                item.Load(xitem);
                children.Add(item);
            }
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(keyid);
            // A null name or comment is written as empty, since BinaryWriter.Write(string) throws
            // on null; Load then brings it back as an empty string.
            writer.Write(name ?? string.Empty);
            writer.Write(comment ?? string.Empty);
            // The row count precedes the rows so that Load knows how many to read; Load must
            // follow the same order of key, name, comment, count and rows.
            writer.Write(children.Count);
            foreach (ModbusItem item in children)
                item.Save(writer);
        }

        public void Load(BinaryReader reader)
        {
            keyid = reader.ReadInt32();
            name = reader.ReadString();
            comment = reader.ReadString();
            children.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ModbusItem item = new ModbusItem(this, i);
                item.Load(reader);
                children.Add(item);
            }
        }
    }
}
