/*
 * Builds a sample project and checks that a CompareProjectModel snapshot copies its diagrams,
 * network cells, vertical lines, operand texts and Modbus tables. The snapshot's grid is read by X
 * then Y, and its units also answer through ILadderUnitModel in the drawing vocabulary.
 * ComparePairTests reuses Sample and depends on its exact cell positions.
 */
using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Compare
{
	public class CompareProjectTests
	{
		/// <summary>
		/// Sets X and Y before adding the unit to the network, and parses the operand texts only
		/// afterwards, each string being one operand in order.
		/// </summary>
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
		/// Main: LDP X0 then MOV D0 D1 on row 0, a vertical line under X0; a routine SUB; a Modbus
		/// table "T1" with two rows.
		/// </summary>
		internal static ProjectModel Sample()
		{
			ProjectModel project = new TestHost().Project;
			LadderNetworkModel network = project.MainDiagram.Children[0];
			network.Brief = "start";
			Place(network, LadderUnitModel.Types.LDP, 0, 0, "X0");
			Place(network, LadderUnitModel.Types.MOV, 11, 0, "D0", "D1");
			Place(network, LadderUnitModel.Types.VLINE, 0, 0);
			project.Diagrams.Add(new LadderDiagramModel(project, "SUB"));
			// The key 3 and the row fields set here are what the snapshot test reads back;
			// HandleCodeIndex 10 shows up as a code text starting with 0x10(.
			ModbusModel table = new ModbusModel(project.Modbus, 3, "T1") { Comment = "pump" };
			table.Children.Add(new ModbusItem(table, 0) { SlaveID = "2", HandleCodeIndex = 10, SlaveRegister = "100", SlaveCount = "4", MasteRegister = "D20" });
			table.Children.Add(new ModbusItem(table, 1) { SlaveID = "3", HandleCodeIndex = 0 });
			project.Modbus.Children.Add(table);
			return project;
		}

		[Fact]
		public void SnapshotKeepsDiagramsNetworksUnitsValuesAndModbusTables()
		{
			ProjectModel project = Sample();
			CompareProjectModel snap = new CompareProjectModel(project);

			Assert.Equal(new[] { "Main", "SUB" }, snap.Diagrams.Select(d => d.Name));
			Assert.Equal("Main", snap.MainDiagram.Name);
			CompareNetworkModel network = ((CompareDiagramModel)snap.MainDiagram).Children.Single();
			Assert.Equal("start", network.Brief);
			Assert.Equal(1, network.RowCount);
			CompareUnitModel ldp = network.Children[0, 0];
			Assert.Equal(LadderUnitModel.Types.LDP, ldp.Type);
			Assert.Equal("X0", ldp.Children.Single().Text);
			Assert.Equal(new[] { "D0", "D1" }, network.Children[11, 0].Children.Select(v => v.Text));
			// The VLINE at (0,0) is kept in VLines, apart from Children, and a cell with no unit,
			// such as (1,0), stays null in the grid.
			Assert.NotNull(network.VLines[0, 0]);
			Assert.Null(network.Children[1, 0]);
			// Through ILadderUnitModel the unit reports the text-line drawing vocabulary.
			Assert.Equal(LadderUnitTypes.XIC, ((ILadderUnitModel)ldp).Type);
			Assert.Equal(LadderUnitShapes.IN, ((ILadderUnitModel)ldp).Shape);
			Assert.Equal(LadderUnitShapes.OUTPUT_RECT, ((ILadderUnitModel)network.Children[11, 0]).Shape);

			CompareModbusModel table = snap.Modbus.Children.Single();
			Assert.Equal(3, table.KeyID);
			Assert.Equal("T1", table.Name);
			Assert.Equal("pump", table.Comment);
			// The snapshot gives row IDs as numbers, while the project's rows hold them as text.
			Assert.Equal(new[] { 0, 1 }, table.Children.Select(i => i.ItemID));
			CompareModbusItem item = table.Children[0];
			Assert.Equal(new[] { "2", "100", "4", "D20" }, new[] { item.SlaveID, item.SlaveRegister, item.SlaveCount, item.MasteRegister });
			Assert.StartsWith("0x10(", item.HandleCode);

			// Later edits of the project leave the snapshot as it was.
			project.MainDiagram.Children[0].GetChild(0, 0).Parse(new[] { "X7" });
			project.Modbus.Children[0].Name = "T2";
			Assert.Equal("X0", ldp.Children.Single().Text);
			Assert.Equal("T1", table.Name);
		}
	}
}
