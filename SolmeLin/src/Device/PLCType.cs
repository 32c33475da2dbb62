using System.Collections.Generic;

namespace SolmeLin.Device
{
    /// <summary>
    /// Describes one PLC model. There is one instance per model, so two types can be compared
    /// with ==.
    /// </summary>
    public class PLCType
    {
        private static readonly Dictionary<EnumPLCType, PLCType> types = new Dictionary<EnumPLCType, PLCType>();

        public static readonly PLCType FGm_64MT_A = Get(EnumPLCType.FGm_64MT_A);

        /// <summary>
        /// The one instance of the given model.
        /// </summary>
        public static PLCType Get(EnumPLCType _type)
        {
            PLCType result;
            if (!types.TryGetValue(_type, out result))
            {
                result = new PLCType(_type);
                types.Add(_type, result);
            }
            return result;
        }

        private EnumPLCType type;

        private PLCType(EnumPLCType _type)
        {
            type = _type;
        }

        public EnumPLCType Type { get { return type; } }

        public bool IsEmbedded { get { return type.ToString().StartsWith("Embedded"); } }
    }
}
