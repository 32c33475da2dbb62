namespace SolmeLin.Core.Simulate
{
    /// <summary>
    /// Runs the simulator and the threads that serve it.
    /// </summary>
    public interface ISimulateManager
    {
        IInteractionFacade IFParent { get; }

        /// <summary>
        /// The simulator is loaded, so live values can be read.
        /// </summary>
        bool IsAlive { get; }

        bool Start();
        void Stop();
    }
}
