/*
 * Holds a read-only copy of one ModbusModel: its key, name and comment, plus one CompareModbusItem
 * for each of the prototype's children. The copies are created in the prototype's order, so index
 * i in Children matches index i in the prototype. Setters ignore their values. Dispose cascades to
 * every item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    public class CompareModbusModel : IModbusModel
    {
        private bool isdisposed;
        private int keyid;
        private string name;
        private string comment;
        private CompareModbusTableModel parent;
        private CompareModbusItem[] children;

        public CompareModbusModel(CompareModbusTableModel _parent, ModbusModel _prototype)
        {
            parent = _parent;
            keyid = _prototype.KeyID;
            name = _prototype.Name;
            comment = _prototype.Comment;
            // Built at once with ToArray and passed this as the parent, so the item list is fixed
            // after construction.
            children = _prototype.Children.Select(mi => new CompareModbusItem(this, mi)).ToArray();
        }

        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        /// <summary>
        /// Disposes each item before dropping the array, and after that Children returns null.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            foreach (CompareModbusItem item in children)
                item.Dispose();
            parent = null;
            children = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int KeyID
        {
            get { return keyid; }
        }

        public string Name
        {
            get { return name; }
            set { }
        }

        public string Comment
        {
            get { return comment; }
            set { }
        }

        public CompareModbusTableModel Parent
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
        /// The array is exposed as an IList, so Add and Remove throw NotSupportedException because
        /// an array has a fixed size.
        /// </summary>
        public IList<CompareModbusItem> Children
        {
            get { return children; }
        }

        IEnumerable<IModbusItem> IModbusModel.Children
        {
            get { return Children; }
        }

        public void Save(XElement xele) { }
        public void Load(XElement xele) { }
        public void Save(BinaryWriter writer) { }
        public void Load(BinaryReader reader) { }
    }
}
