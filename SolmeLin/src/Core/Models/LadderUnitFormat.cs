using System.Collections.Generic;
using System.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One instruction of the ladder instruction set: its mnemonic, drawing shape, description and
    /// operand formats (one per operand, in operand order).
    /// </summary>
    public class LadderUnitFormat
    {
        private string name;
        private LadderUnitModel.Shapes shape;
        private LadderUnitModel.Outlines outline;
        private string describe;
        private IList<ValueFormat> formats;

        public LadderUnitFormat(string _name, LadderUnitModel.Shapes _shape, LadderUnitModel.Outlines _outline, string _describe, IList<ValueFormat> _formats)
        {
            name = _name;
            shape = _shape;
            outline = _outline;
            describe = _describe;
            formats = _formats;
        }

        public string Name { get { return name; } }
        public LadderUnitModel.Shapes Shape { get { return shape; } }
        public LadderUnitModel.Outlines Outline { get { return outline; } }
        public string Describe { get { return describe; } }
        public IList<ValueFormat> Formats { get { return formats; } }

        /// <summary>
        /// The mnemonic with its operand names, then one line per operand with its detail, e.g.
        /// "MOV S D" then "S:[WORD]Source(D/AI/AO/V/Z/CV/TV/K/H/X/Y/M/S)".
        /// </summary>
        public string Detail
        {
            get
            {
                string head = string.Join(" ", new[] { name }.Concat(formats.Select(f => f.Name)));
                return string.Join("\n", new[] { head }.Concat(formats.Select(f => string.Format("{0}:{1}", f.Name, f.Detail))));
            }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
