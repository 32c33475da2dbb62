/*
 * Abstract SFCUnitModel subclass that SFCBranchModel derives from; it only passes the ladder
 * parent to the base.
 */
using SolmeLin.Core.Files;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;


namespace SolmeLin.Core.Models
{
    public abstract class SFCRouteModel : SFCUnitModel
    {
        protected SFCRouteModel(SFCLadderModel _parent)
            :base(_parent)
        {
            
        }
    }
}
