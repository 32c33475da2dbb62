using System.IO;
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

		/// <summary>
		/// File > Save writes the project in front; New and Open put another in its place, which
		/// keeps none of the one before's comments.
		/// </summary>
		[Fact]
		public void SavedProjectOpensInPlaceOfTheOneInFront()
		{
			MainFacade facade = new MainFacade();
			int changes = 0;
			facade.ProjectChanged += (s, e) => changes++;
			ProjectModel first = (ProjectModel)facade.Project;
			first.Diagrams.Add(new LadderDiagramModel(first, "SUB"));
			facade.ValueManager["D0"].Comment = "speed";
			string path = Path.GetTempFileName();
			try
			{
				facade.SaveProject(path);
				Assert.False(first.IsModified);
				facade.NewProject();
				Assert.True(first.IsDisposed);
				Assert.Null(facade.ProjectPath);
				Assert.Equal("", facade.ValueManager["D0"].Comment);
				facade.OpenProject(path);
				Assert.Equal(new[] { "Main", "SUB" }, facade.Project.Diagrams.Select(d => d.Name));
				Assert.Equal(path, facade.ProjectPath);
				Assert.Equal(2, changes);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
