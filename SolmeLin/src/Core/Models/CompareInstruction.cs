using SolmeLin.Core.Generate;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Read-only copy of one instruction-list line, used for comparison: its text, and the unit
    /// copy it came from, linked both ways like CompareUnitModel.Inst.
    /// </summary>
    public class CompareInstruction
    {
        private CompareNetworkModel parent;
        private string text;
        private CompareUnitModel unit;

        public CompareInstruction(CompareNetworkModel _parent, PLCOriginInst _origin)
        {
            parent = _parent;
            text = _origin.ToString();
        }

        public CompareNetworkModel Parent { get { return parent; } }
        public string Text { get { return text; } }

        public CompareUnitModel Unit
        {
            get { return unit; }
            set
            {
                if (ReferenceEquals(unit, value)) return;
                CompareUnitModel old = unit;
                unit = null;
                if (old != null && old.Inst == this) old.Inst = null;
                unit = value;
                if (unit != null && !ReferenceEquals(unit.Inst, this)) unit.Inst = this;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
