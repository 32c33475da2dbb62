namespace SolmeLin.Core.Simulate
{
    /// <summary>
    /// The thread that loads the project's value breakpoints into the running simulator.
    /// </summary>
    public interface IValueBrpoManager
    {
        void Start();
        void Stop();
    }
}
