/*
 * Checks the text that CompareLadderPair and CompareModbusPair give for a compared range, using
 * the CompareProjectTests sample and a snapshot of it. A single cell or field is named with its
 * content, a wider range by its bounds, and an empty or invalid range gives an empty string.
 */
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.Compare
{
	public class ComparePairTests
	{
		[Fact]
		public void LadderPairDescribesACellARangeOrARunOfNetworks()
		{
			ProjectModel project = CompareProjectTests.Sample();
			CompareProjectModel snap = new CompareProjectModel(project);
			CompareDiagramModel cmain = (CompareDiagramModel)snap.MainDiagram;
			LadderDiagramModel main = project.MainDiagram;

			// The six numbers after cmain are the snapshot's network, X and Y bounds, and the six
			// after main are the project's; both are single cells here, at X 11 and X 0.
			CompareLadderPair cell = new CompareLadderPair(cmain, 0, 0, 11, 11, 0, 0, main, 0, 0, 0, 0, 0, 0);
			Assert.Equal("(Diagram=Main)(Network=0)(X=0,Y=0)(LDP X0)", cell.RangeMessage);
			Assert.Equal("(Diagram=Main)(Network=0)(X=11,Y=0)(MOV D0 D1)", cell.CmpRangeMessage);

			CompareLadderPair range = new CompareLadderPair(cmain, 0, 2, 1, 3, 0, 4, main, 0, 0, 1, 3, 0, 2);
			Assert.Equal("Network 0, X 1 to 3, Y 0 to 2", range.RangeMessage);
			Assert.Equal("Networks 0 to 2, X 1 to 3, Y 0 to 4", range.CmpRangeMessage);

			// An empty cell, a network past the end and an inverted range give no text.
			Assert.Equal(string.Empty, new CompareLadderPair(cmain, 0, 0, 5, 5, 0, 0, main, 4, 4, 0, 0, 0, 0).RangeMessage);
			Assert.Equal(string.Empty, new CompareLadderPair(cmain, 0, 0, 5, 5, 0, 0, main, 0, 0, 0, 0, 0, 0).CmpRangeMessage);
			Assert.Equal(string.Empty, new CompareLadderPair(cmain, 1, 0, 0, 0, 0, 0, main, 0, 0, 3, 2, 0, 0).CmpRangeMessage);
			Assert.Equal(string.Empty, new CompareLadderPair(cmain, 1, 0, 0, 0, 0, 0, main, 0, 0, 3, 2, 0, 0).RangeMessage);
		}

		[Fact]
		public void ModbusPairShowsOneFieldOrARowRange()
		{
			ProjectModel project = CompareProjectTests.Sample();
			CompareModbusModel cmp = new CompareProjectModel(project).Modbus.Children[0];
			ModbusModel core = project.Modbus.Children[0];
			// Changed after the snapshot was taken, so the project's row 1 holds 9 while the
			// snapshot still holds 3.
			core.Children[1].SlaveID = "9";

			CompareModbusPair station = new CompareModbusPair(core, 1, 1, cmp, 1, 1, CompareModbusPair.DiffFlags.SlaveID);
			Assert.Equal("T1", station.ModbusName);
			Assert.Equal("1:Slave station number:9", station.Message);
			Assert.Equal("1:Slave station number:3", station.CmpMessage);

			// With no flag, rows 0 to 1 give the row range, while the snapshot's range 1 to 0 is
			// inverted and gives empty text.
			CompareModbusPair rows = new CompareModbusPair(core, 0, 1, cmp, 1, 0);
			Assert.Equal("0~1", rows.Message);
			Assert.Equal(string.Empty, rows.CmpMessage);
			Assert.Equal(string.Empty, new CompareModbusPair(core, 0, 0, cmp, 0, 0, CompareModbusPair.DiffFlags.SlaveID | CompareModbusPair.DiffFlags.HandleCode).Message);
		}
	}
}
