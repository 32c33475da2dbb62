using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A column of the diagram that lies past the width of one network, drawn greyed in it.
    /// </summary>
    public class FBDViewColumnDisabled
    {
        private FBDNetworkModel network;
        private int id;

        public FBDViewColumnDisabled(FBDNetworkModel _network, int _id)
        {
            network = _network;
            id = _id;
        }

        public FBDNetworkModel Network { get { return network; } }
        public int ID { get { return id; } }
    }
}
