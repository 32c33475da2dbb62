using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Device;
using SolmeLin.Program;
using Xunit;

namespace SolmeLin.Tests.Start
{
	public class StartTests
	{
		/// <summary>
		/// The façade the IDE starts with is App.IFParent, and its new project joins the main
		/// program, the selected PLC device and the value manager.
		/// </summary>
		[Fact]
		public void StartedProjectJoinsDiagramsDeviceAndValues()
		{
			MainFacade facade = new MainFacade();
			LadderDiagramModel main = (LadderDiagramModel)facade.Project.MainDiagram;
			LadderNetworkModel network = main.Children[0];
			LadderDiagramModel sub = new LadderDiagramModel(facade.Project, "SUB");
			((ProjectModel)facade.Project).Diagrams.Add(sub);

			// A call finds the subroutines through App.IFParent.
			ATCHModel atch = new ATCHModel(network) { X = 11, Y = 1 };
			network.Add(atch);
			Assert.Equal(new ILadderDiagramModel[] { sub }, atch.CanCalls);

			// Its interrupts follow the device selected for the project.
			DeviceManager devices = DeviceManager.GetPLCDeviceManager();
			IPLCDevice selected = devices.SelectDevice;
			try
			{
				devices.SelectDevice = new PLCDevice(PLCType.FGm_64MT_A);
				Assert.Same(ATCHModel._ATCHIDs_FGm, atch.ATCHIDs);
			}
			finally
			{
				devices.SelectDevice = selected;
			}

			// An operand placed in the main program reaches the value manager, and leaves with it.
			LadderUnitModel ld = LadderUnitModel.Create(network, LadderUnitModel.Types.LD);
			ld.Parse(new[] { "X0" });
			network.Add(ld);
			ValueInfo x0 = (ValueInfo)facade.ValueManager["X0"];
			Assert.Same(ld.Children[0], x0.Values.Single());
			network.Remove(ld);
			Assert.Empty(x0.Values);
		}
	}
}
