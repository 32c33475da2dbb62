using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Inst
{
	/// <summary>
	/// An instruction-list network turned back into ladder blocks (PLCInstBlock_Network) and
	/// output expressions.
	/// </summary>
	public class InstBlockTests
	{
		/// <summary>
		/// Lays a block out from the top-left cell, as a converter does.
		/// </summary>
		private class Layout : PLCInstBlock
		{
			private Layout() : base(null, 0, 0) { }
			public override Types Type { get { return Types.Network; } }
			public static void Translate(PLCInstBlock block, LadderNetworkModel network) { _Invoke_Translate(block, network, 0, 0); }
		}

		private static InstructionNetworkModel Listing(LadderNetworkModel network, string text)
		{
			InstructionNetworkModel il = network.Inst;
			foreach (string line in text.Split(';'))
				il.Insts.Add(new PLCOriginInst(il, new PLCInstruction(line)) { ID = il.Insts.Count });
			return il;
		}

		[Fact]
		public void ListingBecomesLadderAndExpressions()
		{
			LadderDiagramModel main = new TestHost().Project.MainDiagram;
			main.AddNMore(1, 1);
			const string text = "LD X0; MPS; AND X1; OUT Y0; MRD; LD X2; ORI X3; ANDB; OUT Y1; MPP; AND X4; OUT Y2; MOV D0 D1; POP; LBL K1; LD X5; LD X6; AND X7; ORB; OUT Y3; POP";
			PLCInstBlock_Network block = new PLCInstBlock_Network(Listing(main.Children[0], text));
			Assert.True(block.IsValid);

			// The ladder drawn from it compiles back to the same list.
			LadderNetworkModel network = main.Children[1];
			Layout.Translate(block, network);
			Assert.Equal(8, network.RowCount);
			network.Inst.Update();
			Assert.Equal(text, string.Join("; ", network.Inst.Insts.Select(i => i.Inst.ToString())));

			Assert.Equal(new[] { "Y0=X0&&X1", "Y1=X0&&0003(X2||!X3)", "D0,Y2=X0&&X4", "Y3=X5||X6&&X7" },
				block.ToOutputExprs().Select(o => string.Join(",", o.Outputs.Select(i => i[1])) + "=" + o.Expr));
		}

		[Fact]
		public void UnbalancedCircuitsAreMarkedOnTheirPop()
		{
			LadderDiagramModel main = new TestHost().Project.MainDiagram;
			InstructionNetworkModel il = Listing(main.Children[0], "LD X0; LD X1; OUT Y0; POP; LD X2; OUT Y1");
			PLCInstBlock_Network block = new PLCInstBlock_Network(il);
			Assert.False(block.IsValid);
			// Two results reach the POP; the last circuit is not closed.
			Assert.Equal(new[] { 3, 4 }, il.Insts.Where(i => i.Status == PLCOriginInst.STATUS_ERROR).Select(i => i.ID));
		}
	}
}
