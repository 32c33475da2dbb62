using System.Collections.Generic;

namespace SolmeLin.Core.Communication
{
    /// <summary>
    /// Stands in for the link to a PLC, which can't be had here: it never connects, so it takes
    /// no download.
    /// </summary>
    public class CommunicationManager : ICommunicationManager
    {
        public bool IsAlive { get { return false; } }

        public bool Download(IList<string> files)
        {
            return false;
        }
    }
}
