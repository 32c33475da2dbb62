using System.IO;
using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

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

        /// <summary>
        /// The simulation C of the project, which the simulator is built from, beside the program.
        /// </summary>
        public static string CodeFile { get { return Path.Combine(FileHelper.AppRootPath, "simu.c"); } }

        /// <summary>
        /// Writes the project's simulation C and starts the simulator on it, the programs showing
        /// live values; false when a program is invalid, which is shown and no C is written.
        /// </summary>
        public bool Start()
        {
            if (IsAlive) return true;
            IProjectModel project = ifparent.Project;
            PLCInstNetwork[] networks = InstHelper.GatherNetworks(project);
            if (networks == null) return false;
            using (StreamWriter sw = new StreamWriter(CodeFile))
                InstHelper.InstToSimuCode(sw, project, networks);
            SimulateDllModel.LoadDll();
            brpomanager.Start();
            SetMode(LadderModes.Simulating);
            return true;
        }

        public void Stop()
        {
            if (!IsAlive) return;
            brpomanager.Stop();
            SimulateDllModel.FreeDll();
            SetMode(LadderModes.Edit);
        }

        private void SetMode(LadderModes mode)
        {
            foreach (LadderDiagramModel diagram in ifparent.Project?.Diagrams.OfType<LadderDiagramModel>() ?? Enumerable.Empty<LadderDiagramModel>())
                diagram.LadderMode = mode;
        }
    }
}
