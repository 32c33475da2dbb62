using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The live value of one address read as one type, or the value of a constant. The monitor or
    /// simulator refreshes it while VisualRefNum is above zero; each change raises ValueChanged. A
    /// BOOL value is held as an int, so it prints 1 or 0.
    /// </summary>
    public class ValueStore : IValueStore
    {
        private ValueInfo parent;
        private ValueModel.Types type;
        private int offset;
        private object value;
        private int visualrefnum;
        // Kept as a plain Delegate so that the class holds no WPF-typed field.
        private Delegate valuechanged;

        public ValueStore(ValueInfo _parent, ValueModel.Types _type, int _offset, object _value = null)
        {
            parent = _parent;
            type = _type;
            offset = _offset;
            value = _value;
        }

        public ValueInfo Parent { get { return parent; } }
        IValueInfo IValueStore.Parent { get { return parent; } }
        public ValueModel.Types Type { get { return type; } }
        public int Offset { get { return offset; } }

        /// <summary>
        /// How many visible elements show this value; only those are refreshed.
        /// </summary>
        public int VisualRefNum
        {
            get { return visualrefnum; }
            set { visualrefnum = value; }
        }

        /// <summary>
        /// Zero of the store's type until a value arrives.
        /// </summary>
        public object Value
        {
            get { return value ?? Zero(type); }
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                if (valuechanged != null) InvokeValueChanged();
            }
        }

        /// <summary>
        /// The address and the type it is read as, e.g. "D100(FLOAT)"; a constant shows its value.
        /// </summary>
        public string ShowName
        {
            get { return string.IsNullOrEmpty(parent?.Name) ? ShowValue : string.Format("{0}({1})", parent.Name, type); }
        }

        public string ShowValue
        {
            get
            {
                object v = Value;
                switch (type)
                {
                    case ValueModel.Types.BOOL:
                        return Convert.ToInt64(v) != 0 ? "1" : "0";
                    case ValueModel.Types.HEX:
                        return string.Format("H{0:X}", Convert.ToUInt16(unchecked((ushort)Convert.ToInt64(v))));
                    case ValueModel.Types.DHEX:
                        return string.Format("H{0:X}", unchecked((uint)Convert.ToInt64(v)));
                    case ValueModel.Types.FLOAT:
                        return Convert.ToSingle(v).ToString(CultureInfo.InvariantCulture);
                    default:
                        return Convert.ToString(v, CultureInfo.InvariantCulture);
                }
            }
        }

        public event RoutedEventHandler ValueChanged
        {
            add { valuechanged = Delegate.Combine(valuechanged, value); }
            remove { valuechanged = Delegate.Remove(valuechanged, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvokeValueChanged()
        {
            ((RoutedEventHandler)valuechanged)(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Raised by Write; the link to the running PLC or simulator carries the value out.
        /// </summary>
        public event ValueStoreWriteEventHandler Writing;

        /// <summary>
        /// Writes text read as the given type (NULL: the store's own). Bad text throws and writes
        /// nothing.
        /// </summary>
        public void Write(string text, bool isforce, ValueModel.Types _type)
        {
            ValueModel.Types t = _type == ValueModel.Types.NULL ? type : _type;
            object v = ParseText(text.Trim(), t);
            Value = v;
            Writing?.Invoke(this, new ValueStoreWriteEventArgs(v, t, isforce));
        }

        private static object ParseText(string text, ValueModel.Types t)
        {
            bool hex = text.StartsWith("H", StringComparison.OrdinalIgnoreCase) || text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            string digits = hex ? text.Substring(text[0] == 'H' || text[0] == 'h' ? 1 : 2) : text.TrimStart('K', 'k');
            switch (t)
            {
                case ValueModel.Types.BOOL:
                    switch (text.ToUpper())
                    {
                        case "1": case "ON": case "TRUE": return 1;
                        case "0": case "OFF": case "FALSE": return 0;
                        default: throw new FormatException(text);
                    }
                case ValueModel.Types.FLOAT:
                    return float.Parse(digits, NumberStyles.Float, CultureInfo.InvariantCulture);
                case ValueModel.Types.STRING:
                    return text;
            }
            long l = hex ? long.Parse(digits, NumberStyles.HexNumber) : long.Parse(digits, CultureInfo.InvariantCulture);
            switch (t)
            {
                case ValueModel.Types.WORD:
                case ValueModel.Types.HEX: return checked((short)(hex ? unchecked((short)l) : l));
                case ValueModel.Types.UWORD: return checked((ushort)l);
                case ValueModel.Types.UDWORD: return checked((uint)l);
                default: return checked((int)(hex ? unchecked((int)l) : l));
            }
        }

        private static object Zero(ValueModel.Types t)
        {
            switch (t)
            {
                case ValueModel.Types.WORD:
                case ValueModel.Types.HEX: return (short)0;
                case ValueModel.Types.UWORD: return (ushort)0;
                case ValueModel.Types.UDWORD: return 0u;
                case ValueModel.Types.FLOAT: return 0f;
                case ValueModel.Types.STRING: return string.Empty;
                default: return 0;
            }
        }
    }
}
