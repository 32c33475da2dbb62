/*
 * Sits at the top of the compare copy tree, holding one CompareModbusModel for each child of a
 * ModbusTableModel. Each of those copies its own items, so constructing a table builds the whole
 * tree under a CompareProjectModel. Dispose cascades down through the models to their items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    public class CompareModbusTableModel : IModbusTableModel
    {
        private bool isdisposed;
        private CompareProjectModel parent;
        private CompareModbusModel[] children;

        public CompareModbusTableModel(CompareProjectModel _parent, ModbusTableModel _prototype)
        {
            parent = _parent;
            // Each model gets this table as its parent, and the order follows the prototype's
            // children.
            children = _prototype.Children.Select(mt => new CompareModbusModel(this, mt)).ToArray();
        }

        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        /// <summary>
        /// A repeat call returns at once. The first call disposes the children before clearing the
        /// array, so after it Children returns null.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            foreach (CompareModbusModel item in children)
                item.Dispose();
            parent = null;
            children = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CompareProjectModel Parent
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

        public IList<CompareModbusModel> Children
        {
            get { return children; }
        }

        IEnumerable<IModbusModel> IModbusTableModel.Children
        {
            get { return Children; }
        }

        /// <summary>
        /// These do nothing, so the table holds only what the constructor copied.
        /// </summary>
        public void Save(XElement xele) { }
        public void Load(XElement xele) { }
        public void Save(BinaryWriter writer) { }
        public void Load(BinaryReader reader) { }
    }
}
