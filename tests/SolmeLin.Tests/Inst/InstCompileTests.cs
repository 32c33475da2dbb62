using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Tests.SFC;
using Xunit;

namespace SolmeLin.Tests.Inst
{
	/// <summary>
	/// A ladder network compiled to its instruction list (InstructionNetworkModel.Update). The SFC
	/// host registers no operand, so expression units compile under Mono.
	/// </summary>
	[Collection(SFCTestHost.Alone.Name)]
	public class InstCompileTests
	{
		private readonly LadderDiagramModel main;
		private readonly int last;

		public InstCompileTests()
		{
			main = new SFCTestHost().Project.MainDiagram;
			main.AddNMore(1, 3);
			last = main.Children[0].Width - 1;
		}

		private static void Place(LadderNetworkModel network, LadderUnitModel.Types type, int x, int y, params string[] args)
		{
			LadderUnitModel unit = LadderUnitModel.Create(network, type);
			unit.X = x;
			unit.Y = y;
			if (args.Length > 0) unit.Parse(args);
			network.Add(unit);
		}

		/// <summary>
		/// A row of units from column x, then lines up to the output in the last column.
		/// </summary>
		private void Row(LadderNetworkModel network, int x, int y, LadderUnitModel.Types output, string[] outargs, params string[] contacts)
		{
			foreach (string contact in contacts)
				Place(network, contact.StartsWith("!") ? LadderUnitModel.Types.LDI : LadderUnitModel.Types.LD, x++, y, contact.TrimStart('!'));
			for (; x < last; x++)
				Place(network, LadderUnitModel.Types.HLINE, x, y);
			Place(network, output, last, y, outargs);
		}

		private static string Compile(LadderNetworkModel network)
		{
			network.Inst.Update();
			return string.Join("; ", network.Inst.Insts.Select(i => i.Inst.ToString()));
		}

		[Fact]
		public void SeriesParallelAndCoilsCompile()
		{
			// X0 (or not X2) and X1 drive Y0; after X1 a fork through X3 drives the MOV.
			LadderNetworkModel network = main.Children[0];
			Row(network, 0, 0, LadderUnitModel.Types.OUT, new[] { "Y0" }, "X0", "X1");
			Place(network, LadderUnitModel.Types.LDI, 0, 1, "X2");
			Place(network, LadderUnitModel.Types.VLINE, 0, 0);
			Place(network, LadderUnitModel.Types.VLINE, 1, 0);
			Place(network, LadderUnitModel.Types.VLINE, 1, 1);
			Row(network, 2, 2, LadderUnitModel.Types.MOV, new[] { "D0", "D1" }, "X3");
			Assert.Equal("LD X0; ORI X2; AND X1; OUT Y0; AND X3; MOV D0 D1; POP", Compile(network));
			Assert.False(network.Inst.Invalid);

			// A fork above an output at the same node keeps the result with MPS.
			network = main.Children[1];
			Row(network, 0, 0, LadderUnitModel.Types.OUT, new[] { "Y0" }, "X0", "X1");
			Place(network, LadderUnitModel.Types.VLINE, 0, 0);
			Row(network, 1, 1, LadderUnitModel.Types.OUT, new[] { "Y1" });
			Assert.Equal("LD X0; MPS; AND X1; OUT Y0; MPP; OUT Y1; POP", Compile(network));

			// A contact with no load form starts from A2; the expression is compiled for the C code.
			network = main.Children[2];
			Place(network, LadderUnitModel.Types.EXPRB, 0, 0, "D0>5");
			Row(network, 1, 0, LadderUnitModel.Types.OUT, new[] { "Y0" });
			Assert.Equal("A2; EXPRB D0>5; OUT Y0; POP", Compile(network));
			Assert.NotNull(((EXPRModel)network.GetChild(0, 0)).Expr.Tree);
		}

		[Fact]
		public void FaultsMakeTheNetworkInvalid()
		{
			LadderNetworkModel empty = main.Children[0];
			Compile(empty);
			Assert.True(empty.Inst.Invalid);

			LadderNetworkModel open = main.Children[1];
			Place(open, LadderUnitModel.Types.LD, 0, 0, "X0");
			Place(open, LadderUnitModel.Types.OUT, last, 0, "Y0");
			Assert.Equal("", Compile(open));
			Assert.True(open.Inst.IsOpenCircuit);

			LadderNetworkModel shorted = main.Children[2];
			Row(shorted, 0, 0, LadderUnitModel.Types.OUT, new[] { "Y0" }, "X0");
			Place(shorted, LadderUnitModel.Types.HLINE, 0, 1);
			Place(shorted, LadderUnitModel.Types.VLINE, 0, 0);
			Compile(shorted);
			Assert.True(shorted.Inst.IsShortCircuit);
		}
	}
}
