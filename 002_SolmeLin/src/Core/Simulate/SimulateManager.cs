namespace SolmeLin.Core.Simulate
{
    /// <summary>
    /// Loads the simulator and, while it runs, the thread that keeps its value breakpoints up to
    /// date.
    /// </summary>
    public class SimulateManager : ISimulateManager
    {
        private IInteractionFacade ifparent;
        private IValueBrpoManager brpomanager;

        public SimulateManager(IInteractionFacade _ifparent)
        {
            ifparent = _ifparent;
            brpomanager = new ValueBrpoManager(this);
        }

        public IInteractionFacade IFParent { get { return ifparent; } }

        public bool IsAlive { get { return SimulateDllModel.IsDllAlive() > 0; } }

        public void Start()
        {
            if (IsAlive) return;
            SimulateDllModel.LoadDll();
            brpomanager.Start();
        }

        public void Stop()
        {
            if (!IsAlive) return;
            brpomanager.Stop();
            SimulateDllModel.FreeDll();
        }
    }
}
