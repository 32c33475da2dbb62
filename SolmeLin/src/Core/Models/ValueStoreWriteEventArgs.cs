using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Describes a value written through ValueStore.Write: the new value, the type it was read
    /// as, and whether the write is forced.
    /// </summary>
    public class ValueStoreWriteEventArgs : EventArgs
    {
        private object value;
        private ValueModel.Types type;
        private bool isforce;

        public object Value { get { return value; } }
        public ValueModel.Types Type { get { return type; } }
        public bool IsForce { get { return isforce; } }

        public ValueStoreWriteEventArgs(object _value, ValueModel.Types _type, bool _isforce)
        {
            value = _value;
            type = _type;
            isforce = _isforce;
        }
    }
}
