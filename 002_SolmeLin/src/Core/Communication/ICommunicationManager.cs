namespace SolmeLin.Core.Communication
{
    /// <summary>
    /// The link to the PLC, which monitor mode reads live values through.
    /// </summary>
    public interface ICommunicationManager
    {
        bool IsAlive { get; }
    }
}
