using System.IO;
using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Program;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Compare
{
	public class CompareWithTests
	{
		private static LadderUnitModel Place(LadderNetworkModel network, LadderUnitModel.Types type, int x, int y, params string[] args)
		{
			LadderUnitModel unit = LadderUnitModel.Create(network, type);
			unit.X = x;
			unit.Y = y;
			network.Add(unit);
			unit.Parse(args);
			return unit;
		}

		/// <summary>
		/// Main: LDP X0 then MOV D0 D1; a block "fb"; a Modbus table "T1" whose row is numbered "x2".
		/// </summary>
		private static void Fill(ProjectModel project)
		{
			LadderNetworkModel network = project.MainDiagram.Children[0];
			Place(network, LadderUnitModel.Types.LDP, 0, 0, "X0");
			Place(network, LadderUnitModel.Types.MOV, 11, 0, "D0", "D1");
			FuncBlockModel block = new FuncBlockModel(project, "fb");
			block.BuildAll("int a = 1;\nint b;");
			project.FuncBlocks.Add(block);
			ModbusModel table = new ModbusModel(project.Modbus, 0, "T1");
			table.Children.Add(new ModbusItem(table, 0) { ItemID = "x2", SlaveID = "3" });
			project.Modbus.Children.Add(table);
		}

		/// <summary>
		/// File > Compare with… on a saved copy that differs in a unit, a function block's code and
		/// a Modbus row gives one pair of each, and the copy leaves the value manager of the project
		/// in front as it was.
		/// </summary>
		[Fact]
		public void ComparingWithAFileGivesWhatDiffersInProgramsBlocksAndTables()
		{
			MainFacade facade = new MainFacade();
			ProjectModel project = (ProjectModel)facade.Project;
			Fill(project);
			string path = Path.GetTempFileName();
			try
			{
				facade.SaveProject(path);
				LadderNetworkModel network = project.MainDiagram.Children[0];
				network.GetChild(0, 0).Parse(new[] { "X1" });
				project.FuncBlocks[0].BuildAll("int a = 2;\nint b;");
				project.Modbus.Children[0].Children[0].SlaveID = "9";

				CompareProjectModel snapshot = facade.CompareProject(path);

				CompareLadderPair ladder = snapshot.LadderPairs.Single();
				Assert.Equal("Main", ladder.DiagramName);
				Assert.Equal("(Diagram=Main)(Network=0)(X=0,Y=0)(LDP X1)", ladder.RangeMessage);
				Assert.Equal("(Diagram=Main)(Network=0)(X=0,Y=0)(LDP X0)", ladder.CmpRangeMessage);
				CompareTextPair text = snapshot.TextPairs.Single();
				Assert.Equal("fb", text.FuncBlockName);
				Assert.Equal("2", text.Message);
				Assert.Equal("(1,8)1", text.CmpMessage);
				CompareModbusPair row = snapshot.ModbusPairs.Single();
				Assert.Equal(CompareModbusPair.DiffFlags.SlaveID, row.DiffFlag);
				Assert.Equal("0:Slave station number:9", row.Message);
				Assert.Equal("0:Slave station number:3", row.CmpMessage);

				// The operands of the project in front are its own, once each; the copy's X0 is not there.
				Assert.Same(network.GetChild(0, 0).Children[0], ((ValueInfo)facade.ValueManager["X1"]).Values.Single());
				Assert.Same(network.GetChild(11, 0).Children[0], ((ValueInfo)facade.ValueManager["D0"]).Values.Single());
				Assert.Empty(((ValueInfo)facade.ValueManager["X0"]).Values);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void ComparingWithAnUnchangedFileGivesNoPairs()
		{
			MainFacade facade = new MainFacade();
			Fill((ProjectModel)facade.Project);
			string path = Path.GetTempFileName();
			try
			{
				facade.SaveProject(path);
				CompareProjectModel snapshot = facade.CompareProject(path);
				Assert.Equal(new[] { "Main" }, snapshot.Diagrams.Select(d => d.Name));
				Assert.Equal(new[] { "fb" }, snapshot.FuncBlocks.Select(f => f.Name));
				Assert.Empty(snapshot.LadderPairs);
				Assert.Empty(snapshot.TextPairs);
				Assert.Empty(snapshot.ModbusPairs);
			}
			finally
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// A network, a line of code and a row that only the project in front has are paired with
		/// an empty range of the copy's, at the place where they would go.
		/// </summary>
		[Fact]
		public void AddedNetworksLinesAndRowsPairWithAnEmptyRange()
		{
			ProjectModel project = new TestHost().Project;
			Fill(project);
			project.FuncBlocks[0].BuildAll("a\nc");
			CompareProjectModel snapshot = new CompareProjectModel(project);
			project.MainDiagram.AddNMore(1, 1);
			project.FuncBlocks[0].BuildAll("a\nb\nc");
			ModbusModel table = project.Modbus.Children[0];
			table.Children.Add(new ModbusItem(table, 1));

			snapshot.Compare(project);

			CompareLadderPair ladder = snapshot.LadderPairs.Single();
			Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { ladder.NetStart, ladder.NetEnd, ladder.CmpNetStart, ladder.CmpNetEnd });
			Assert.Equal("Network 1, X 0 to 11, Y 0 to 0", ladder.RangeMessage);
			Assert.Equal(string.Empty, ladder.CmpRangeMessage);
			CompareTextPair text = snapshot.TextPairs.Single();
			Assert.Equal("b...", text.Message);
			Assert.Equal("(2,0)", text.CmpMessage);
			CompareModbusPair row = snapshot.ModbusPairs.Single();
			Assert.Equal(CompareModbusPair.DiffFlags.All, row.DiffFlag);
			Assert.Equal("1~1", row.Message);
			Assert.Equal(string.Empty, row.CmpMessage);
		}
	}
}
