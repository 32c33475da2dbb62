/*
 * Holds one network's compiled instructions with its name, diagram and ladder network, for
 * read-only use.
 */
using System.Collections.Generic;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// The compiled instructions of one network, with the function (diagram) they belong to.
    /// </summary>
    public class PLCInstNetwork
    {
        private string name;
        private LadderDiagramModel diagram;
        private LadderNetworkModel network;
        private List<PLCInstruction> insts;

        public PLCInstNetwork(string _name, LadderDiagramModel _diagram, LadderNetworkModel _network, IEnumerable<PLCInstruction> _insts)
        {
            name = _name;
            diagram = _diagram;
            network = _network;
            // The passed sequence is copied into a new list, so later changes to the caller's
            // collection are not seen here. Insts still exposes that list as an IEnumerable.
            insts = new List<PLCInstruction>(_insts);
        }

        public string Name { get { return name; } }
        public LadderDiagramModel Diagram { get { return diagram; } }
        public LadderNetworkModel Network { get { return network; } }
        public IEnumerable<PLCInstruction> Insts { get { return insts; } }
    }
}
