using System.Diagnostics;
using System.IO;
using System.Threading;
using SolmeLin.Core.Simulate;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Simulate
{
	public class SimulateManagerTests
	{
		/// <summary>
		/// Starting the simulator starts the thread that compiles the project's value breakpoints
		/// and loads them into it.
		/// </summary>
		[Fact]
		public void StartingTheSimulatorLoadsTheCompiledValueBreakpoints()
		{
			TestHost host = new TestHost();
			SimulateManager manager = (SimulateManager)host.SimulateManager;
			manager.Start();
			string dll;
			try
			{
				Stopwatch watch = Stopwatch.StartNew();
				while (SimulateDllModel.ItrpDll == null && watch.ElapsedMilliseconds < 20000) Thread.Sleep(50);
				dll = SimulateDllModel.ItrpDll;
				Assert.True(host.SimulateManager.IsAlive);
			}
			finally
			{
				manager.Stop();
			}
			Assert.True(File.Exists(dll));
			Assert.False(host.Project.ValueBrpo.IsModified);
			Assert.False(host.SimulateManager.IsAlive);
			File.Delete(dll);
		}
	}
}
