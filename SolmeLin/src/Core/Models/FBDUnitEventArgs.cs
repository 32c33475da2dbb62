/*
 * Carries a block and whether it was added, removed or changed. Both values are fixed at
 * construction and exposed read-only.
 */
using System;

namespace SolmeLin.Core.Models
{
    public class FBDUnitEventArgs
    {
        public enum Types
        {
            Add,
            Remove,
            Change
        }

        private FBDUnitModel unit = null;
        private Types type;

        public FBDUnitEventArgs(FBDUnitModel _unit, Types _type)
        {
            unit = _unit;
            type = _type;
        }

        public FBDUnitModel Unit { get { return unit; } }
        public Types Type { get { return type; } }
    }
}
