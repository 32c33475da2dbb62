/*
 * A list box group bound to a ValueModel.Bases value. The group name is that value's ToString
 * text, and the value itself is kept in Core.
 */
using SolmeLin.Core.Models;
using static SolmeLin.Core.Models.ValueModel;

namespace SolmeLin.Shell.Models
{
    public class FBDViewListBoxValueGroup : FBDViewListBoxGroup
    {
        protected static string _GetDescription(Bases _core)
        {
            return _core.ToString();
        }

        public FBDViewListBoxValueGroup(Bases _core) : base(_GetDescription(_core))
        {
            this.core = _core;
        }

        private Bases core;
        public Bases Core { get { return this.core; } }
    }
}
