namespace SolmeLin.Core.Communication
{
    /// <summary>
    /// Stands in for the link to a PLC, which can't be had here: it never connects.
    /// </summary>
    public class CommunicationManager : ICommunicationManager
    {
        public bool IsAlive { get { return false; } }
    }
}
