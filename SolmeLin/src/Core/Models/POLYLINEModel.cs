using System.IO;
using System.Xml.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Common part of the interpolation instructions (polyline, line, arc): the unit system of the
    /// axes, the reference address, and the header of their own data, found in the slot after the
    /// operands.
    /// </summary>
    public abstract class POLYLINEModel : LadderUnitModel
    {
        public enum SystemUnits
        {
            MM,
            PLS
        }

        /// <summary>
        /// The reference (mapping) address.
        /// </summary>
        protected ValueModel refaddr;

        protected POLYLINEModel(LadderNetworkModel _parent, Types _type) : base(_parent, _type)
        {
        }

        protected POLYLINEModel(LadderNetworkModel _parent, XElement xele) : base(_parent, xele)
        {
        }

        protected POLYLINEModel(LadderNetworkModel _parent, LadderUnitHeader header) : base(_parent, header)
        {
        }

        protected POLYLINEModel(LadderNetworkModel _parent, BinaryReader reader, int attr_len, string type) : base(_parent, reader, attr_len, type)
        {
        }

        public abstract SystemUnits Unit { get; }

        private FileHeaderTypes HeaderType
        {
            get
            {
                switch (Type)
                {
                    case Types.ARCF: return FileHeaderTypes.POLYLINE_ARCF;
                    case Types.ARCI: return FileHeaderTypes.POLYLINE_ARCI;
                    case Types.LINEF: return FileHeaderTypes.POLYLINE_LINEF;
                    case Types.LINEI: return FileHeaderTypes.POLYLINE_LINEI;
                    default: return FileHeaderTypes.POLYLINE;
                }
            }
        }

        /// <summary>
        /// The own data have no header writer, so their slot is marked empty (-1).
        /// </summary>
        public override void Save(LadderUnitHeader header)
        {
            base.Save(header);
            if (header.lpArgs.Length > Children.Count)
                header.lpArgs[Children.Count] = -1;
        }

        public override void Load(LadderUnitHeader header)
        {
            base.Load(header);
            int lp = header.lpArgs.Length > Children.Count ? header.lpArgs[Children.Count] : -1;
            if (lp >= 0)
                Load((POLYLINEHeader)FileFormat.GetHeader(lp, HeaderType));
        }

        protected virtual void Load(POLYLINEHeader header)
        {
        }

        /// <summary>
        /// A copy of the same class with copies of the operands; subclasses copy their own data.
        /// </summary>
        public virtual POLYLINEModel Clone()
        {
            return (POLYLINEModel)CloneUnit();
        }
    }
}
