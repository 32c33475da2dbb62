using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using Xunit;
using static SolmeLin.Tests.FBD.FBDTestNetwork;

namespace SolmeLin.Tests.FBD
{
	public class FBDEditTests
	{
		[Fact]
		public void PlacingMovingAndWideningAreUndoneAndRedone()
		{
			FBDDiagramModel diagram = NewDiagram(2);
			FBDNetworkModel net0 = diagram.Children[0], net1 = diagram.Children[1];
			FBDUnitModel unit = Add(net0, FBDUnitType.AND, 1, 1);
			diagram.Undo();
			Assert.Null(net0.GetChild(1, 1));
			diagram.Redo();
			Assert.Same(unit, net0.GetChild(1, 2));

			diagram.Execute(new FBDMoveUnitCommand(diagram, unit, net0, net1) { NewX = 3, NewY = 0 });
			Assert.Null(net0.GetChild(1, 1));
			Assert.Same(unit, net1.GetChild(3, 1));
			diagram.Undo();
			Assert.Same(unit, net0.GetChild(1, 1));
			Assert.Empty(net1.Children);

			diagram.InsertC(net0, 0, 2);
			Assert.Same(unit, net0.GetChild(3, 1));
			Assert.Equal(FBDNetworkModel.DefaultWidth + 2, net0.Width);
			diagram.Undo();
			Assert.Same(unit, net0.GetChild(1, 1));
			Assert.Equal(FBDNetworkModel.DefaultWidth, net0.Width);
		}

		/// <summary>
		/// X0 and X1 into an AND (X1 wired up by a line and a vertical line) into a coil: columns
		/// inserted before the AND keep both joined, and undoing puts everything back.
		/// </summary>
		[Fact]
		public void InsertedColumnsKeepLinesJoined()
		{
			FBDDiagramModel diagram = NewDiagram();
			FBDNetworkModel net = diagram.Children[0];
			Add(net, Type(Enum_FBDUnitType.LD), 0, 0, null, null, "X0");
			Add(net, Type(Enum_FBDUnitType.LD), 0, 2, null, null, "X1");
			diagram.AddH(net, 1, 1);
			diagram.AddH(net, 1, 3);
			diagram.AddV(net, 1, 2);
			Add(net, FBDUnitType.AND, 2, 1);
			Add(net, FBDUnitType.OUT, 3, 0, null, null, "Y0");
			string[] code = { "LD X0", "AND X1", "OUT Y0", "POP" };
			Assert.Equal(code, Compile(net));
			diagram.InsertC(net, 2, 1);
			Assert.Equal(code, Compile(net));
			diagram.Undo();
			Assert.Equal(1, net.GetVLine(1, 2).X);
			Assert.Equal(code, Compile(net));
		}

		/// <summary>
		/// The context menu's commands on the selection: a gate placed, a contact converted, a
		/// network inserted before the selected one (which keeps its blocks and comment), the show
		/// mode switched, the selection removed.
		/// </summary>
		[Fact]
		public void ContextMenuEditsTheSelection()
		{
			FBDDiagramModel diagram = NewDiagram();
			FBDNetworkModel net = diagram.Children[0];
			net.Comment = "pump";
			diagram.Select.SelectClick(net, 1, 1);
			Assert.True(diagram.Edit(FBDContextMenuCommand.InsertAnd));
			Assert.Same(FBDUnitType.AND, net.GetChild(1, 2).Type);
			Assert.False(diagram.Edit(FBDContextMenuCommand.InsertOr));

			Add(net, Type(Enum_FBDUnitType.LD), 0, 3, null, null, "X0");
			diagram.Select.SelectClick(net, 0, 3);
			Assert.True(diagram.Edit(FBDContextMenuCommand.ConvertInv));
			Assert.True(diagram.Edit(FBDContextMenuCommand.ConvertImme));
			Assert.Equal(Enum_FBDUnitType.LDIIM, net.GetChild(0, 3).Type.E);
			Assert.Equal("X0", net.GetChild(0, 3).Children[2].Text);

			Assert.True(diagram.Edit(FBDContextMenuCommand.InsertNetwork));
			Assert.Equal(2, diagram.Children.Count);
			Assert.Same(net, diagram.Children[1]);
			Assert.Equal("pump", net.Comment);
			Assert.Equal("pump", diagram.Core.Children[1].Description);
			Assert.Equal("", diagram.Children[0].Comment);

			Assert.True(diagram.Edit(FBDContextMenuCommand.ShowLabel));
			Assert.Equal(Enum_FBDShowMode.Alias, net.ShowMode & Enum_FBDShowMode.Mask);

			diagram.Select.SelectClick(net, 1, 1);
			Assert.True(diagram.Edit(FBDContextMenuCommand.Remove));
			Assert.Null(net.GetChild(1, 1));
		}

		/// <summary>
		/// A network inserted and undone, then one removed: the program keeps one network for
		/// each FBD network.
		/// </summary>
		[Fact]
		public void InsertingAndRemovingNetworksKeepsTheProgramsNetworks()
		{
			FBDDiagramModel diagram = NewDiagram(2);
			diagram.Select.SelectClick(diagram.Children[0], 0, 0);
			Assert.True(diagram.Edit(FBDContextMenuCommand.InsertNetwork));
			diagram.Undo();
			Assert.Equal(2, diagram.Core.Children.Count);
			diagram.Select.SelectClick(diagram.Children[1], 0, 0);
			Assert.True(diagram.Edit(FBDContextMenuCommand.RemoveNetwork));
			Assert.Equal(diagram.Core.Children, diagram.Children.Select(n => n.Core));
		}

		/// <summary>
		/// Config… on a CALL of SubA with D10, M10: the dialog's copy, given D20, M20, takes the
		/// block's place, and Undo gives D10, M10 back.
		/// </summary>
		[Fact]
		public void ConfigOfACallKeepsTheDialogsRegisters()
		{
			FBDDiagramModel diagram = NewDiagram();
			ProjectModel project = (ProjectModel)App.IFParent.Project;
			LadderDiagramModel sub = new LadderDiagramModel(project, "SubA");
			project.Diagrams.Add(sub);
			sub.Args.Add(new LadderDiagramArgument { Name = "a", ValueType = ValueModel.Types.WORD, IOAccessable = IOAccessables.Input });
			sub.Args.Add(new LadderDiagramArgument { Name = "b", ValueType = ValueModel.Types.BOOL, IOAccessable = IOAccessables.W });
			FBDCALLModel call = (FBDCALLModel)Add(diagram.Children[0], Type(Enum_FBDUnitType.CALL), 2, 0);
			call.CallName = "SubA";
			call.Children[2].Text = "D10";
			call.Children[3].Text = "M10";
			CALLModel edit = call.CallCore.Clone();
			edit.Items[0].Register = "D20";
			edit.Items[1].Register = "M20";
			diagram.Execute(new FBDReplaceUnitCoreCommand(call, call.Core, edit));
			Assert.Equal(new[] { "D20", "M20" }, call.CallCore.Items.Select(i => i.Register));
			Assert.Equal(new[] { "D20", "M20" }, call.Children.Skip(2).Select(v => v.Text));
			diagram.Undo();
			Assert.Equal(new[] { "D10", "M10" }, call.Children.Skip(2).Select(v => v.Text));
		}

		/// <summary>
		/// A MOV's core replaced and the replacement undone: the first core comes back with its
		/// operands, which the pins shared with it and did not own.
		/// </summary>
		[Fact]
		public void UndoneCoreReplacementKeepsTheCoresOperands()
		{
			FBDDiagramModel diagram = NewDiagram();
			FBDUnitModel mov = Add(diagram.Children[0], Type(Enum_FBDUnitType.MOV), 2, 0, null, null, "D1", "D2");
			LadderUnitModel old = mov.Core;
			diagram.Execute(new FBDReplaceUnitCoreCommand(mov, old, LadderUnitModel.Create(old.Parent, LadderUnitModel.Types.MOV)));
			diagram.Undo();
			Assert.False(old.Children[0].IsDisposed);
			Assert.Same(old.Children[0], mov.Children[2].VM);
		}

		private static IEnumerable<string> Compile(FBDNetworkModel net)
		{
			List<PLCInstruction> insts = new List<PLCInstruction>();
			Assert.Null(net.GenInst(insts));
			return insts.Select(i => i.ToString());
		}

		/// <summary>
		/// Two networks use the label Motor: one global entry, bound to an address from either.
		/// </summary>
		[Fact]
		public void GlobalLabelIsSharedAcrossNetworks()
		{
			FBDDiagramModel diagram = NewDiagram(2);
			FBDUnitModel a = Add(diagram.Children[0], Type(Enum_FBDUnitType.LD), 0, 0, null, null, "Motor");
			FBDUnitModel b = Add(diagram.Children[1], Type(Enum_FBDUnitType.LD), 0, 0, null, null, "Motor");
			IProjectModel project = App.IFParent.Project;
			IFBDLabelTableItem global = project.LabelTable["Motor"];
			Assert.Equal(2, global.RefCount);
			Assert.NotSame(a.Children[2].Label, b.Children[2].Label);

			diagram.Children[0].Labels[0].Address = "X7";
			Assert.Equal("X7", b.Children[2].Label.Address);
			Assert.Equal("Motor", b.Children[2].Text);

			// Giving the address up (to another label) keeps the label, unbound.
			global.Address = string.Empty;
			Assert.Equal("Motor", b.Children[2].Label.Label);
			Assert.Equal("", b.Children[2].Label.Address);
			Assert.NotNull(b.Children[2].Error);

			a.Children[2].Text = string.Empty;
			Assert.Empty(diagram.Children[0].Labels);
			Assert.Equal(1, global.RefCount);
			b.Children[2].Text = "X8";
			Assert.False(project.LabelTable.ContainsKey("Motor"));
		}
	}
}
