using System.IO;
using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using SolmeLin.Utility;
using Xunit;
using static SolmeLin.Tests.FBD.FBDTestNetwork;

namespace SolmeLin.Tests.FBD
{
	/// <summary>
	/// An FBD program as the instruction list, the simulation and the project file reach it.
	/// </summary>
	public class FBDProgramTests
	{
		/// <summary>
		/// X0 AND X1 into the coil Y0 (X1 wired up by a vertical line).
		/// </summary>
		private static void AndIntoCoil(FBDNetworkModel net)
		{
			Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "X0");
			Add(net, Type(Enum_FBDUnitType.LD), 0, 2, null, null, "X1");
			net.Parent.AddV(net, 0, 2);
			Add(net, FBDUnitType.AND, 1, 1);
			Add(net, FBDUnitType.OUT, 2, 0, null, null, "Y0");
		}

		/// <summary>
		/// The program's networks compile from its blocks into its instruction list, which the
		/// simulation takes: Y0 follows X0 and X1, and an edit makes the list out of date.
		/// </summary>
		[Fact]
		public void ProgramNetworksCompileTheirBlocksForTheSimulation()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			LadderDiagramModel program = net.Parent.Core;
			AndIntoCoil(net);
			InstructionNetworkModel network = program.Inst.Children.Single();
			network.Update();
			Assert.False(network.Invalid);
			Assert.Equal(new[] { "LD X0", "AND X1", "OUT Y0", "POP" }, network.Insts.Select(i => i.Inst.ToString()));
			Assert.Same(program, network.Insts[0].Inst.Diagram);

			string cfile = Path.GetTempFileName();
			using (StreamWriter sw = new StreamWriter(cfile))
				InstHelper.InstToSimuCode(sw, App.IFParent.Project, new[] { new PLCInstNetwork(program.Name, program, program.Children[0], network.Insts.Select(i => i.Inst)) });
			string code = File.ReadAllText(cfile);
			File.Delete(cfile);
			Assert.Contains("_stack_0 = _stack_0 && (XBit[1]);", code);
			Assert.DoesNotContain("YBit[0] = 1;", code);

			Add(net, FBDUnitType.HLINE, 3, 3);
			Assert.True(network.IsModified);
		}

		/// <summary>
		/// LD X9 into OUT Q3: the pins show their errors, and the network is refused.
		/// </summary>
		[Fact]
		public void PinInErrorMakesItsNetworkInvalid()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "X9");
			Add(net, FBDUnitType.OUT, 1, 0, null, null, "Q3");
			InstructionNetworkModel network = net.Parent.Core.Inst.Children.Single();
			network.Update();
			Assert.True(network.Invalid);
		}

		/// <summary>
		/// LD X7 into OUT Lamp, Lamp unbound, is refused; Lamp given Y7 in the label table makes
		/// the instruction list out of date, and compiled again it is valid.
		/// </summary>
		[Fact]
		public void LabelTableAddressMakesTheListOutOfDate()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			((TestHost)App.IFParent).Project.Diagrams.Add(net.Parent.Core);
			Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "X7");
			Add(net, FBDUnitType.OUT, 1, 0, null, null, "Lamp");
			InstructionNetworkModel network = net.Parent.Core.Inst.Children.Single();
			network.Update();
			Assert.True(network.Invalid);
			net.Labels[0].Address = "Y7";
			Assert.True(network.IsModified);
			network.Update();
			Assert.False(network.Invalid);
		}

		/// <summary>
		/// Program > Replace… looking for X0 finds the pin of the contact X0 of the program.
		/// </summary>
		[Fact]
		public void ReplaceFindsThePinsOfTheBlocks()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			FBDUnitModel x0 = Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "X0");
			Add(net, FBDUnitType.OUT, 1, 0, null, null, "Y0");
			Assert.Equal(new[] { x0.Children[2] }, net.Parent.FindValues(text => text == "X0"));
		}

		/// <summary>
		/// Program > New program… of the FBD type and three networks: an FBD network on each.
		/// </summary>
		[Fact]
		public void NewProgramHasAnFBDNetworkOnEachNetwork()
		{
			LadderDiagramModel program = new SolmeLin.Program.MainFacade().CreateProgram("Pump", LadderTypes.FBD, 3, string.Empty);
			Assert.Equal(program.Children, program.FBD.Children.Select(n => n.Core));
		}

		/// <summary>
		/// A project saved and opened again: its FBD main program keeps its blocks, and its CALL of
		/// Sub, which is loaded after it, finds Sub and gives the argument pins their kinds.
		/// </summary>
		[Fact]
		public void OpenedProjectKeepsBlocksAndCallsFindTheirRoutine()
		{
			TestHost host = new TestHost();
			ProjectModel project = host.Project;
			LadderDiagramModel sub = new LadderDiagramModel(project, "Sub");
			project.Diagrams.Add(sub);
			sub.Args.Add(new LadderDiagramArgument { Name = "a", ValueType = ValueModel.Types.WORD, IOAccessable = IOAccessables.Input });
			sub.Args.Add(new LadderDiagramArgument { Name = "b", ValueType = ValueModel.Types.BOOL, IOAccessable = IOAccessables.W });
			project.MainDiagram.LadderType = LadderTypes.FBD;
			FBDNetworkModel net = project.MainDiagram.FBD.Children[0];
			((FBDCALLModel)Add(net, Type(Enum_FBDUnitType.CALL), 2, 0)).CallName = "Sub";
			Add(net, FBDUnitType.AND, 4, 0);
			Add(net, FBDUnitType.HLINE, 0, 1);
			string[] blocks = Describe(net).ToArray();
			MemoryStream stream = new MemoryStream();
			project.Save(new BinaryWriter(stream));

			host.Project = null;
			ProjectModel opened = new ProjectModel(host);
			stream.Position = 0;
			opened.Load(new BinaryReader(stream));
			host.Project = opened;
			FBDNetworkModel loaded = opened.MainDiagram.FBD.Children.Single();
			Assert.Equal(blocks, Describe(loaded));
			FBDCALLModel call = loaded.Children.OfType<FBDCALLModel>().Single();
			Assert.Same(opened.Diagrams[1], call.Called);
			Assert.Equal(new[] { Enum_FBDValueIO.Input, Enum_FBDValueIO.Output }, call.Children.Skip(2).Select(v => v.Format.IO).ToArray());
		}
	}
}
