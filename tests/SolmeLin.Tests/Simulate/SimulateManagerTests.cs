using System.Diagnostics;
using System.IO;
using System.Threading;
using SolmeLin.Core.Models;
using SolmeLin.Core.Simulate;
using SolmeLin.Shell.Models;
using SolmeLin.Tests.Core;
using SolmeLin.Tests.Generate;
using Xunit;

namespace SolmeLin.Tests.Simulate
{
	public class SimulateManagerTests
	{
		private class Host : TestHost
		{
			public string Error;
			public override LocalizedMessageResult ShowError(string message) { Error = message; return LocalizedMessageResult.OK; }
		}

		/// <summary>
		/// A unit in column x of row 0 of the network.
		/// </summary>
		private static void Place(LadderNetworkModel network, LadderUnitModel.Types type, int x, params string[] args)
		{
			LadderUnitModel unit = LadderUnitModel.Create(network, type);
			unit.X = x;
			if (args.Length > 0) unit.Parse(args);
			network.Add(unit);
		}

		/// <summary>
		/// The main program attaches the routine Irq0 to interrupt 0 on X0 (LD X0; ATCH Irq0 K0);
		/// Irq0 drives Y1 from X1. With open, the main program's circuit is left open.
		/// </summary>
		internal static void AtchProgram(ProjectModel project, bool open = false)
		{
			LadderDiagramModel irq = new LadderDiagramModel(project, "Irq0");
			irq.AddNMore(0, 1);
			project.Diagrams.Add(irq);
			foreach (LadderNetworkModel network in new[] { project.MainDiagram.Children[0], irq.Children[0] })
			{
				int last = network.Width - 1;
				Place(network, LadderUnitModel.Types.LD, 0, network == irq.Children[0] ? "X1" : "X0");
				for (int x = 1; x < last && !open; x++)
					Place(network, LadderUnitModel.Types.HLINE, x);
				if (network == irq.Children[0])
					Place(network, LadderUnitModel.Types.OUT, last, "Y1");
				else
					Place(network, LadderUnitModel.Types.ATCH, last, "Irq0", "K0");
			}
		}

		/// <summary>
		/// Simulate refuses a program with an open circuit, writing no C. A program with an ATCH
		/// gives simulation C that gcc accepts; the simulator starts with the thread that loads
		/// the compiled value breakpoints, and the programs show live values until it stops.
		/// </summary>
		[Fact]
		public void SimulationRefusesAnInvalidProgramAndRunsOneWithAnInterrupt()
		{
			Host host = new Host();
			AtchProgram(host.Project, true);
			File.Delete(SimulateManager.CodeFile);
			Assert.False(host.SimulateManager.Start());
			Assert.StartsWith("Main:", host.Error);
			Assert.False(File.Exists(SimulateManager.CodeFile));
			Assert.False(host.SimulateManager.IsAlive);

			host = new Host();
			AtchProgram(host.Project);
			LadderDiagramModel main = host.Project.MainDiagram;
			Assert.True(host.SimulateManager.Start());
			string dll;
			try
			{
				Assert.Equal(LadderModes.Simulating, main.Children[0].GetChild(0, 0).LadderMode);
				InstHelperTests.AssertCompiles(SimulateManager.CodeFile);
				Stopwatch watch = Stopwatch.StartNew();
				while (SimulateDllModel.ItrpDll == null && watch.ElapsedMilliseconds < 20000) Thread.Sleep(50);
				dll = SimulateDllModel.ItrpDll;
				Assert.True(host.SimulateManager.IsAlive);
			}
			finally
			{
				host.SimulateManager.Stop();
			}
			Assert.True(File.Exists(dll));
			Assert.False(host.Project.ValueBrpo.IsModified);
			Assert.False(host.SimulateManager.IsAlive);
			Assert.Equal(LadderModes.Edit, main.LadderMode);
			File.Delete(dll);
		}
	}
}
