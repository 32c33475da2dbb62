using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Utility;
using Xunit;
using static SolmeLin.Tests.FBD.FBDTestNetwork;

namespace SolmeLin.Tests.FBD
{
	public class FBDNetworkTests
	{
		[Fact]
		public void EachShapeGetsItsBlockAndTheCatalogueKeepsDTCHApart()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			Assert.IsType<FBDHLineModel>(FBDUnitModel.Create(net, FBDUnitType.HLINE, 0, 0));
			Assert.IsType<FBDVLineModel>(FBDUnitModel.Create(net, FBDUnitType.VLINE, 0, 0));
			Assert.IsType<FBDInputModel>(FBDUnitModel.Create(net, Type(Enum_FBDUnitType.LD), 0, 0));
			Assert.IsType<FBDRectModel>(FBDUnitModel.Create(net, FBDUnitType.AND, 0, 0));
			Assert.IsType<FBDCALLModel>(FBDUnitModel.Create(net, Type(Enum_FBDUnitType.CALL), 0, 0));
			Assert.Equal("ATCH", Type(Enum_FBDUnitType.ATCH).Name);
			Assert.Equal(LadderUnitModel.Types.DTCH, Type(Enum_FBDUnitType.DTCH).PT);
		}

		/// <summary>
		/// X0 and X1 in series, X2 in parallel to them (wired round by lines), into coil Y0; a
		/// gate with a named output.
		/// </summary>
		[Fact]
		public void ContactsAndGatesBecomeExpressionsInstructionsAndOutputs()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			FBDUnitModel x0 = Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "X0");
			FBDUnitModel x1 = Add(net, Type(Enum_FBDUnitType.LD), 1, 0, null, null, "X1");
			FBDUnitModel x2 = Add(net, Type(Enum_FBDUnitType.LD), 0, 2, null, null, "X2");
			Add(net, FBDUnitType.HLINE, 1, 3);
			net.Parent.AddV(net, 1, 1);
			net.Parent.AddV(net, 1, 2);
			FBDUnitModel y0 = Add(net, FBDUnitType.OUT, 2, 0, null, null, "Y0");
			FBDUnitModel and = Add(net, FBDUnitType.AND, 4, 0, "M0", "M1", "Y1");

			net.CreateLogicalGraph();
			FBDLogicalExpression e = y0.LGV0.GetExpression();
			Assert.Same(FBDUnitType.OR, e.Type);
			Assert.Same(FBDUnitType.AND, e.Items[0].Type);
			Assert.Equal(new[] { x0, x1 }, e.Items[0].Items.Select(i => i.Unit));
			Assert.Same(x2, e.Items[1].Unit);

			List<PLCInstruction> insts = new List<PLCInstruction>();
			Assert.Null(net.GenInst(insts));
			Assert.Equal(new[] { "LD X0", "AND X1", "OR X2", "OUT Y0", "POP", "LD M0", "AND M1", "OUT Y1", "POP" },
				insts.Select(i => i.ToString()));
			Assert.Same(x0.Core, insts[0].ProtoType);
			Assert.Same(y0.Core, insts[3].ProtoType);
			Assert.Same(and.Children[0], insts[5].FBDValue);
			Assert.Same(and.Children[2], insts[7].FBDValue);

			List<FBDUnitModel> outputs = new List<FBDUnitModel>();
			net.GenOutput(outputs);
			Assert.Same(y0, outputs[0]);
			Assert.Equal("Y1", outputs[1].Children[2].Text);
		}

		/// <summary>
		/// A compare block takes no wire: its result starts a line, into an OR beside X0 and
		/// straight into a coil. (A constant operand gets a value store, which needs WPF.)
		/// </summary>
		[Fact]
		public void CompareBlockStartsALine()
		{
			FBDDiagramModel diagram = NewDiagram(2);
			FBDNetworkModel net = diagram.Children[0];
			Add(net, Type(Enum_FBDUnitType.INVW_G), 0, 0, null, "D1", "D2");
			Add(net, Type(Enum_FBDUnitType.LD), 0, 1, null, null, "X0");
			diagram.AddV(net, 0, 0);
			Add(net, FBDUnitType.OR, 1, 1);
			Add(net, FBDUnitType.OUT, 2, 0, null, null, "Y0");
			List<PLCInstruction> insts = new List<PLCInstruction>();
			Assert.Null(net.GenInst(insts));
			Assert.Equal(new[] { "LDW> D1 D2", "OR X0", "OUT Y0", "POP" }, insts.Select(i => i.ToString()));

			net = diagram.Children[1];
			Add(net, Type(Enum_FBDUnitType.INVW_G), 0, 0, null, "D1", "D2");
			diagram.AddV(net, 0, 0);
			Add(net, FBDUnitType.OUT, 1, 0, null, null, "Y1");
			insts.Clear();
			Assert.Null(net.GenInst(insts));
			Assert.Equal(new[] { "LDW> D1 D2", "OUT Y1", "POP" }, insts.Select(i => i.ToString()));
		}

		/// <summary>
		/// Pins naming the labels StartBtn and Lamp, the aliases of X7 and Y7, load X7 and write Y7.
		/// </summary>
		[Fact]
		public void PinNamingALabelTakesItsAddress()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			App.IFParent.Project.ValueManager["X7"].Alias = "StartBtn";
			App.IFParent.Project.ValueManager["Y7"].Alias = "Lamp";
			FBDUnitModel contact = Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "StartBtn");
			FBDUnitModel coil = Add(net, FBDUnitType.OUT, 1, 0, null, null, "Lamp");
			Assert.Null(contact.Children[2].Error);
			Assert.Equal("X7", contact.Core.Children[0].Text);
			Assert.Equal("StartBtn", contact.Children[2].Text);
			List<PLCInstruction> insts = new List<PLCInstruction>();
			Assert.Null(net.GenInst(insts));
			Assert.Equal(new[] { "LD X7", "OUT Y7", "POP" }, insts.Select(i => i.ToString()));
		}

		/// <summary>
		/// The alias StartBtn of X7, named by a pin, renamed Start in the variable table: the pin
		/// follows.
		/// </summary>
		[Fact]
		public void PinFollowsItsRenamedAlias()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			App.IFParent.Project.ValueManager["X7"].Alias = "StartBtn";
			FBDUnitModel contact = Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "StartBtn");
			App.IFParent.Project.ValueManager["X7"].Alias = "Start";
			Assert.Equal("Start", contact.Children[2].Text);
		}

		/// <summary>
		/// A gate's output wired back to its own input is a short; a coil fed by nothing is open.
		/// </summary>
		[Fact]
		public void WiringErrorsAreReported()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			Add(net, FBDUnitType.AND, 1, 1, null, "M1");
			Add(net, FBDUnitType.HLINE, 1, 0);
			net.Parent.AddV(net, 0, 0);
			net.Parent.AddV(net, 1, 0);
			Assert.Same(FBDLogicalGraphError.Short, net.GenInst(new List<PLCInstruction>()));

			net = NewDiagram().Children[0];
			Add(net, FBDUnitType.OUT, 1, 0, null, null, "Y0");
			Assert.Same(FBDLogicalGraphError.Open, net.GenInst(new List<PLCInstruction>()));
		}

		/// <summary>
		/// X0 into an AND whose second input is not wired, into Y0: the circuit is open.
		/// </summary>
		[Fact]
		public void UnwiredGateInputIsOpen()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "X0");
			Add(net, FBDUnitType.AND, 1, 1);
			Add(net, FBDUnitType.OUT, 2, 0, null, null, "Y0");
			Assert.Same(FBDLogicalGraphError.Open, net.GenInst(new List<PLCInstruction>()));
		}

		[Fact]
		public void NetworkSavesAndLoadsToAnEqualOne()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			Add(net, Type(Enum_FBDUnitType.LDP), 0, 0, null, null, "X3");
			Add(net, FBDUnitType.HLINE, 1, 1);
			Add(net, FBDUnitType.AND, 2, 1, null, "M4", "Y2");
			net.Parent.AddV(net, 3, 1);
			net.Comment = "pump";
			MemoryStream stream = new MemoryStream();
			net.Save(new BinaryWriter(stream));

			FBDNetworkModel copy = NewDiagram().Children[0];
			stream.Position = 0;
			copy.Load(new BinaryReader(stream));
			Assert.Equal("pump", copy.Comment);
			Assert.Equal(Describe(net), Describe(copy));
		}

		/// <summary>
		/// An ATCH block, whose core is stored after its pins, loads with the loaded core bound to
		/// it and to its pins.
		/// </summary>
		[Fact]
		public void LoadedSpecialCoreIsBoundToItsBlock()
		{
			FBDNetworkModel net = NewDiagram().Children[0];
			Add(net, Type(Enum_FBDUnitType.ATCH), 2, 0);
			MemoryStream stream = new MemoryStream();
			net.Save(new BinaryWriter(stream));

			FBDNetworkModel copy = NewDiagram().Children[0];
			stream.Position = 0;
			copy.Load(new BinaryReader(stream));
			FBDUnitModel atch = copy.Children.Single();
			Assert.Same(atch, atch.Core.FBDUnit);
			Assert.Same(atch.Core.Children[0], atch.Children[2].VM);
		}
	}
}
