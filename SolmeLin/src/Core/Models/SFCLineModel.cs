/*
 * A unit model that only reports its Type as Line and adds nothing else to SFCUnitModel.
 */
using System;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
namespace SolmeLin.Core.Models
{
    public class SFCLineModel : SFCUnitModel
    {
        public SFCLineModel(SFCLadderModel _parent)
            :base(_parent)
        {
            
        }
        public override Types Type
        {
            get
            {
                return Types.Line;
            }
        }
    }
}
