/*
 * Saves a project holding values set the way the editing dialogs set them, reopens it through the
 * binary format into a fresh project, and checks that each value and cross-reference comes back.
 * Reopen performs the round trip. Place puts ladder units in column 11 of successive rows so that
 * GetChild(11, row) finds them after loading. References to the called routine and to the function
 * block are checked as the very objects of the reopened project.
 */
using System.IO;
using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Files
{
	public class ProjectFileTests
	{
		/// <summary>
		/// Writes the project through its binary form and opens the file as File > Open does: into
		/// a new project of a façade that holds none while it loads, with a value manager of its own.
		/// </summary>
		private static ProjectModel Reopen(ProjectModel project)
		{
			MemoryStream stream = new MemoryStream();
			project.Save(new BinaryWriter(stream));
			stream.Position = 0;
			TestHost host = new TestHost();
			host.Project = null;
			ProjectModel opened = new ProjectModel(host);
			opened.Load(new BinaryReader(stream));
			// Load must consume exactly the bytes Save wrote; if it read fewer, the rest of the
			// file would go unread and this assertion would fail.
			Assert.Equal(stream.Length, stream.Position);
			// The project is handed to the host only after loading finishes.
			host.Project = opened;
			return opened;
		}

		private static T Place<T>(LadderNetworkModel network, T unit, int y) where T : LadderUnitModel
		{
			// Every placed unit goes in column 11, because the checks after reopening look units
			// up by (11, row).
			unit.X = 11;
			unit.Y = y;
			network.Add(unit);
			return unit;
		}

		/// <summary>
		/// Every value set as the dialogs set them comes back from the file. The calls sit in the
		/// main program, which loads before the routine they call.
		/// </summary>
		[Fact]
		public void WhatTheDialogsEditComesBackFromTheFile()
		{
			ProjectModel project = new TestHost().Project;
			project.ValueManager["D0"].Comment = "speed";
			project.ValueManager["M1"].Alias = "start";
			FilterParams filter = project.Params.Filter;
			filter.Mode = 2; filter.Time = 8; filter.InputIndex = 5; filter.IsHardware = true; filter.HardwareIndex = 3;
			// Only the third expansion module is switched on with its filter. The read checks the
			// first three modules, so it also tests that the other two stay off.
			ExpansionUnitModuleParams expansion = project.Params.PARAExpansion.Children.ElementAt(2);
			expansion.IsEnabled = true; expansion.IsFilterUsed = true; expansion.FilterTime = 16;
			project.Params.Other.WDG_Time = 300;
			LadderDiagramModel sub = new LadderDiagramModel(project, "SUB");
			project.Diagrams.Add(sub);
			// SUB takes one WORD argument, matching the single register that the CALL below and
			// the HSCS row each pass to it.
			sub.Args.Add(new LadderDiagramArgument { Name = "a", ValueType = ValueModel.Types.WORD, IOAccessable = IOAccessables.R });
			FuncBlockModel block = new FuncBlockModel(project, "Block");
			// Calc takes two WORD pointers, so the CALLM below gives it two registers after its
			// name.
			block.BuildAll("void Calc(WORD* a, WORD* b) { }");
			project.FuncBlocks.Add(block);
			LadderNetworkModel network = project.MainDiagram.Children[0];

			CALLModel call = (CALLModel)LadderUnitModel.Create(network, LadderUnitModel.Types.CALL);
			// Called is set before Items[0] is used, and after reopening the call is asserted to
			// hold exactly one item.
			call.Called = sub;
			call.Items[0].Register = "D10";
			Place(network, call, 0);
			HSCSModel hscs = Place(network, (HSCSModel)LadderUnitModel.Create(network, LadderUnitModel.Types.HSCS), 1);
			HSCSItem row = new HSCSItem(hscs);
			row.Target.Text = row.S_Target = "K100";
			row.CallName.Text = row.S_CallName = "SUB";
			row.Args[0].Register = "D51";
			hscs.Items.Add(row);
			LadderUnitModel callm = LadderUnitModel.Create(network, LadderUnitModel.Types.CALLM);
			callm.Parse(block.Funcs.Single(), new[] { "Calc", "D70", "D72" }, LadderUnitModel.Types.CALLM);
			Place(network, callm, 2);
			PLSRModel plsr = Place(network, new PLSRModel(network).Clone(), 3);
			plsr.Items.Add(new PLSRItem(plsr) { ID = 1, Freq = 1000, Num = 500 });
			// A pulse count of zero is included so that a zero, as well as nonzero values, is
			// shown to survive the file.
			plsr.Items.Add(new PLSRItem(plsr) { ID = 2, Freq = 2000, Num = 0 });
			EPIDModel epid = Place(network, (EPIDModel)LadderUnitModel.Create(network, LadderUnitModel.Types.EPID), 4);
			// Five operands give the unit a single control loop, whose tuning fields are set next.
			epid.Parse(new[] { "K1", "D100", "D200", "D202", "Y0" });
			EPIDItem loop = epid.Items.Single();
			loop.CI = 0.5f; loop.CD = 0.25f; loop.RoundAmplify = 3; loop.RoundInflict = 4;

			ProjectModel opened = Reopen(project);
			Assert.Equal("speed", opened.ValueManager["D0"].Comment);
			Assert.Equal("start", opened.ValueManager["M1"].Alias);
			filter = opened.Params.Filter;
			Assert.Equal(new object[] { 2, 8, 5, true, 3 }, new object[] { filter.Mode, filter.Time, filter.InputIndex, filter.IsHardware, filter.HardwareIndex });
			Assert.Equal(new[] { false, false, true }, opened.Params.PARAExpansion.Children.Take(3).Select(e => e.IsEnabled && e.IsFilterUsed));
			Assert.Equal(16, opened.Params.PARAExpansion.Children.ElementAt(2).FilterTime);
			Assert.Equal(300, opened.Params.Other.WDG_Time);

			network = opened.MainDiagram.Children[0];
			// sub is fetched again from the reopened project so that the Assert.Same checks
			// compare against that project's own objects.
			sub = opened.Diagrams[1];
			call = (CALLModel)network.GetChild(11, 0);
			// Assert.Same shows the loaded call points at the reopened project's SUB object,
			// resolved on load, not at a separate copy.
			Assert.Same(sub, call.Called);
			Assert.Equal("D10", call.Items.Single().Register);
			row = ((HSCSModel)network.GetChild(11, 1)).Items.Single();
			Assert.Same(sub, row.Called);
			Assert.Equal(new[] { "D51" }, row.Args.Select(a => a.Register));
			callm = network.GetChild(11, 2);
			// The CALLM likewise resolves to the function object of the reopened project.
			Assert.Same(opened.Funcs.Single(), callm.Func);
			Assert.Equal(new[] { "Calc", "D70", "D72" }, callm.InstArgs);
			// The dialogs show a copy of the unit.
			plsr = ((PLSRModel)network.GetChild(11, 3)).Clone();
			// Each item is joined as "ID Freq Num", so one assertion compares the order and all
			// three fields.
			Assert.Equal(new[] { "1 1000 500", "2 2000 0" }, plsr.Items.Select(i => string.Join(" ", i.ID, i.Freq, i.Num)));
			loop = ((EPIDModel)network.GetChild(11, 4)).Clone().Items.Single();
			Assert.Equal(new object[] { 0.5f, 0.25f, 3, 4 }, new object[] { loop.CI, loop.CD, loop.RoundAmplify, loop.RoundInflict });
		}
	}
}
