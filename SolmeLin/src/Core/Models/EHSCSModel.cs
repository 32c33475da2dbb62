/*
 * Defines EHSCSModel, an HSCSModel subtype with no members of its own, whose constructors all
 * forward to the base.
 */
using SolmeLin.Core.Files;
using System.Xml.Linq;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class EHSCSModel : HSCSModel
    {
        #region Constructor

        /// <summary>
        /// A new unit passes LadderUnitModel.Types.EHSCS as its type. The other three constructors
        /// leave building from XML, a header or a stream entirely to the base.
        /// </summary>
        public EHSCSModel(LadderNetworkModel _parent)
            : base(_parent, LadderUnitModel.Types.EHSCS)
        {

        }

        public EHSCSModel(LadderNetworkModel _parent, XElement xele)
            : base(_parent, xele)
        {

        }

        public EHSCSModel(LadderNetworkModel _parent, LadderUnitHeader header)
            : base(_parent, header)
        {

        }

        public EHSCSModel(LadderNetworkModel _parent, System.IO.BinaryReader reader, int attr_len, string type)
            : base(_parent, reader, attr_len, type)
        {

        }
        #endregion
    }
}
