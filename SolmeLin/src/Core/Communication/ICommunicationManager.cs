using System.Collections.Generic;

namespace SolmeLin.Core.Communication
{
    /// <summary>
    /// The link to the PLC, which monitor mode reads live values through.
    /// </summary>
    public interface ICommunicationManager
    {
        bool IsAlive { get; }

        /// <summary>
        /// Hands the download C files over to the PLC; false when the PLC does not take them.
        /// </summary>
        bool Download(IList<string> files);
    }
}
