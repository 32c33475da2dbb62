/*
 * Keeps what the value manager holds for one address: its comment and alias, the operands
 * registered to it, and its stores. Setting the comment or alias raises PropertyChanged. GetStore
 * adds at most one store per read type, so operands of the same address and type share one store.
 * A null prototype, as the manager's empty entry has, gives an empty Name and a store offset of 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One address known to the value manager: its comment and alias, the operands registered to
    /// it, and one store per type it is read as.
    /// </summary>
    public class ValueInfo : IValueInfo, IDisposable
    {
        private IValueManager parent;
        private ValuePrototype prototype;
        /// <summary>
        /// Set by the caller: the manager passes its entry count at creation, and -1 for its empty
        /// entry.
        /// </summary>
        private int id;
        private string alias;
        private string comment;
        private List<ValueModel> values;
        private List<ValueStore> stores;

        public ValueInfo(IValueManager _parent, ValuePrototype _prototype, int _id)
        {
            parent = _parent;
            prototype = _prototype;
            id = _id;
            alias = string.Empty;
            comment = string.Empty;
            values = new List<ValueModel>();
            stores = new List<ValueStore>();
        }

        public IValueManager Parent { get { return parent; } }
        public ValuePrototype Prototype { get { return prototype; } }
        IValuePrototype IValueInfo.Prototype { get { return prototype; } }
        public int ID { get { return id; } }

        public virtual string Name { get { return prototype?.Text ?? string.Empty; } }
        public virtual string OriginName { get { return prototype?.OriginText ?? string.Empty; } }

        public virtual string Comment
        {
            get { return comment; }
            // Null is stored as empty, so the field is never null and the manager can test its
            // Length directly when choosing which entries to save.
            set { comment = value ?? string.Empty; InvokePropertyChanged("Comment"); }
        }

        public string Alias
        {
            get { return alias; }
            set { alias = value ?? string.Empty; InvokePropertyChanged("Alias"); }
        }

        /// <summary>
        /// The operands registered to this address.
        /// </summary>
        public IList<ValueModel> Values { get { return values; } }
        public IEnumerable<ValueStore> Stores { get { return stores; } }

        /// <summary>
        /// The store of this address read as the given type, created on first use.
        /// </summary>
        public ValueStore GetStore(ValueModel.Types type)
        {
            // Operands asking for the same type get this same instance back, so a value written
            // through one is seen by all.
            ValueStore store = stores.FirstOrDefault(s => s.Type == type);
            if (store == null)
            {
                // With no prototype, the store's offset falls back to 0.
                store = new ValueStore(this, type, prototype?.Offset ?? 0);
                stores.Add(store);
            }
            return store;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        public virtual void Dispose()
        {
            // Only the lists are emptied here. The operands keep their own bindings, and
            // PropertyChanged subscribers stay attached.
            values.Clear();
            stores.Clear();
            parent = null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
