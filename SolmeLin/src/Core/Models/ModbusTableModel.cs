/*
 * Holds the project's list of Modbus tables. It has no attributes of its own, so its stored form
 * is just the tables, as Table elements or as a count followed by each table. Loading disposes and
 * drops the current tables before building new ones with this model as their parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project's Modbus master table: the named request tables, each with its rows.
    /// </summary>
    public class ModbusTableModel : IModbusTableModel
    {
        private bool isdisposed;
        private IProjectModel parent;
        private ObservableCollection<ModbusModel> children;

        public ModbusTableModel(IProjectModel _parent)
        {
            parent = _parent;
            children = new ObservableCollection<ModbusModel>();
        }

        public bool IsDisposed { get { return isdisposed; } }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            foreach (ModbusModel model in children)
                model.Dispose();
            children.Clear();
            parent = null;
        }

#pragma warning disable 67
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67

        public IProjectModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }
        Shell.Models.IViewModel IModel.View { get { return null; } set { } }

        public IList<ModbusModel> Children { get { return children; } }
        IEnumerable<IModbusModel> IModbusTableModel.Children { get { return children; } }

        public void Save(XElement xele)
        {
            foreach (ModbusModel model in children)
            {
                XElement xmodel = new XElement("Table");
                model.Save(xmodel);
                xele.Add(xmodel);
            }
        }

        public void Load(XElement xele)
        {
            Clear();
            foreach (XElement xmodel in xele.Elements("Table"))
            {
                // model.Load then sets the key and name from the KeyID and Name attributes,
                // defaulting to 0 and empty, so the values passed here do not remain.
                ModbusModel model = new ModbusModel(this, children.Count, null);
                model.Load(xmodel);
                children.Add(model);
            }
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(children.Count);
            foreach (ModbusModel model in children)
                model.Save(writer);
        }

        public void Load(BinaryReader reader)
        {
            // As in the XML Load, existing tables are disposed first, so a reload never keeps old
            // tables alongside the new ones.
            Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ModbusModel model = new ModbusModel(this, i, null);
                model.Load(reader);
                children.Add(model);
            }
        }

        /// <summary>
        /// Shared by both Load methods; Dispose repeats the same steps and also drops the parent.
        /// </summary>
        private void Clear()
        {
            foreach (ModbusModel model in children)
                model.Dispose();
            children.Clear();
        }
    }
}
