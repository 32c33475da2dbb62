/*
 * Checks that a two-way SFC chart keeps its unit links and statuses, survives three save forms
 * (XML, the diagram's binary stream and file headers), and reshapes when columns are inserted and
 * deleted. Chart builds a fresh fixture for each test, Sig flattens a chart to a string so two
 * charts can be compared, and AssertLinked checks the up and down links the chart resolves between
 * neighbouring units. The collection disables parallel runs, so these tests never overlap others.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.SFC
{
	[Collection(SFCTestHost.Alone.Name)]
	public class SFCLadderTests
	{
		/// <summary>
		/// S0 (with outputs) branches on X0 into S1 and S2, which merge on X1 into S3; on M1 and
		/// not M2 the chart jumps back to S0.
		/// </summary>
		private static SFCLadderModel Chart()
		{
			SFCTestHost host = new SFCTestHost();
			// The chart is reached through this diagram, and the tests use chart.Parent and
			// chart.Parent.Parent to save the diagram and to build fresh charts and diagrams on
			// the same project.
			LadderDiagramModel diagram = new LadderDiagramModel(host.Project, "SFC") { LadderType = LadderTypes.SFC };
			SFCLadderModel chart = diagram.SFCLadder;
			SFCStateModel s0 = new SFCStateModel(chart) { SID = 0, Comment = "start" };
			s0.AddOutput(0, "M3", "OUT Y0,SET M5 K2");
			chart.Add(s0);
			// The and-branches at columns 0 and 2 line up with S1 and S2 in row 2, which is how
			// AssertLinked finds them as the branch's Down units.
			SFCBranchModel branch = new SFCBranchModel(chart) { Y = 1 };
			SFCOrBranchModel orb = new SFCOrBranchModel(branch) { Expr = new SFCExpression(branch, "X0") };
			orb.Add(new SFCAndBranchModel(orb) { X = 0 });
			orb.Add(new SFCAndBranchModel(orb) { X = 2 });
			branch.Add(orb);
			chart.Add(branch);
			chart.Add(new SFCStateModel(chart) { SID = 1, Y = 2 });
			chart.Add(new SFCStateModel(chart) { SID = 2, X = 2, Y = 2 });
			SFCMergeModel merge = new SFCMergeModel(chart) { Y = 3 };
			SFCOrMergeModel orm = new SFCOrMergeModel(merge) { Expr = new SFCExpression(merge, "X1") };
			orm.Add(new SFCAndMergeModel(orm) { X = 0 });
			orm.Add(new SFCAndMergeModel(orm) { X = 2 });
			merge.Add(orm);
			chart.Add(merge);
			chart.Add(new SFCStateModel(chart) { SID = 3, Y = 4 });
			SFCTransformModel trans = new SFCTransformModel(chart) { Y = 5 };
			trans.Expr = new SFCExpression(trans, "M1 AND NOT M2");
			chart.Add(trans);
			chart.Add(new SFCJumpModel(chart) { JID = 0, Y = 6 });
			return chart;
		}

		/// <summary>
		/// The units in reading order; full adds the comments and outputs, which the XML form leaves
		/// out, and the branch and merge conditions.
		/// </summary>
		private static string Sig(SFCLadderModel chart, bool full)
		{
			// Sorting by row, then column, gives a reading order that does not depend on the order
			// units were added, so a loaded chart can match the built one.
			return string.Join(" | ", chart.Children.OrderBy(u => u.Y).ThenBy(u => u.X).Select(u =>
			{
				string s = string.Format("{0} {1},{2} w{3}", u.Type, u.X, u.Y, u.Width);
				if (u is SFCStateModel state) s += " S" + state.SID;
				if (u is SFCJumpModel jump) s += " J" + jump.JID;
				if (u is SFCTransformModel trans) s += " " + trans.Expr?.Text;
				// Each or-branch prints as "(condition)x,x", for example "(X0)0,2". The condition
				// is printed only when full is set; the XML test checks conditions on their own.
				if (u is SFCBranchModel branch)
					s += string.Concat(branch.Children.Select(o => string.Format(" ({0}){1}", full ? o.Expr?.Text : "", string.Join(",", o.Children.Select(a => a.X)))));
				if (u is SFCMergeModel merge)
					s += string.Concat(merge.Children.Select(o => string.Format(" ({0}){1}", full ? o.Expr?.Text : "", string.Join(",", o.Children.Select(a => a.X)))));
				// An output prints as "[condition => commands]", so S0 gives "[M3 => OUT Y0,SET M5
				// K2]".
				if (full)
					s += " '" + u.Comment + "'" + string.Concat(u.Outputs.Select(o => string.Format(" [{0} => {1}]", o.Condition.Text, string.Join(",", o.Outputs.Select(c => c.Command)))));
				return s;
			}));
		}

		private static void AssertLinked(SFCLadderModel chart)
		{
			SFCBranchModel branch = (SFCBranchModel)chart.GetChild(0, 1);
			SFCMergeModel merge = (SFCMergeModel)chart.GetChild(0, 3);
			SFCTransformModel trans = (SFCTransformModel)chart.GetChild(0, 5);
			Assert.Same(chart.GetChild(0, 0), branch.Up);
			Assert.Equal(new[] { chart.GetChild(0, 2), chart.GetChild(2, 2) }, branch.Children[0].Children.Select(a => a.Down));
			Assert.Equal(new[] { chart.GetChild(0, 2), chart.GetChild(2, 2) }, merge.Children[0].Children.Select(a => (SFCUnitModel)a.Up));
			Assert.Same(chart.GetChild(0, 4), merge.Down);
			Assert.Same(chart.GetChild(0, 4), trans.Up);
			Assert.Same(trans, ((SFCJumpModel)chart.GetChild(0, 6)).Up);
			// Every unit must be accepted here; the column test shows a jump turning to Error once
			// its transition is gone.
			Assert.All(chart.Children, u => Assert.Equal(SFCUnitModel.Status.Accept, u.CheckStatus));
		}

		[Fact]
		public void ChartRoundTripsThroughXmlStreamAndHeaders()
		{
			SFCLadderModel chart = Chart();
			AssertLinked(chart);
			string full = Sig(chart, true);
			Assert.Contains("[M3 => OUT Y0,SET M5 K2]", full);

			// The XML form is the older one, without comments and outputs.
			XElement xele = new XElement("SFC");
			chart.Save(xele);
			SFCLadderModel fromxml = new SFCLadderModel(chart.Parent);
			fromxml.Load(xele);
			// Only the short form is compared, because XML drops comments and outputs.
			Assert.Equal(Sig(chart, false), Sig(fromxml, false));
			Assert.Equal(new[] { "X0", "X1" }, new[] { ((SFCBranchModel)fromxml.GetChild(0, 1)).Children[0].Expr.Text, ((SFCMergeModel)fromxml.GetChild(0, 3)).Children[0].Expr.Text });

			// The stream carries the chart with its diagram.
			MemoryStream stream = new MemoryStream();
			chart.Parent.Save(new BinaryWriter(stream));
			// Rewound so the new diagram reads from the first byte written.
			stream.Position = 0;
			LadderDiagramModel diagram = new LadderDiagramModel(chart.Parent.Parent, "");
			diagram.Load(new BinaryReader(stream));
			Assert.Equal(full, Sig(diagram.SFCLadder, true));
			AssertLinked(diagram.SFCLadder);

			// Headers: each unit's header, with the headers it allocates behind it.
			FileFormat.BeginWrite();
			// Each header's position is kept so it can be fetched by the same position between
			// BeginRead and EndRead, re-adding the units in their original order.
			List<int> lps = new List<int>();
			foreach (SFCUnitModel unit in chart.Children)
			{
				LocatedFileHeader located = FileFormat.AllocHeader(FileHeaderTypes.SFCUnit);
				unit.Save((SFCUnitHeader)located.Header);
				lps.Add(located.LPHeader);
			}
			stream = new MemoryStream();
			FileFormat.EndWrite(stream);
			stream.Position = 0;
			SFCLadderModel fromheaders = new SFCLadderModel(chart.Parent);
			FileFormat.BeginRead(stream);
			foreach (int lp in lps)
				fromheaders.Add(SFCUnitModel.Load(fromheaders, (SFCUnitHeader)FileFormat.GetHeader(lp, FileHeaderTypes.SFCUnit)));
			FileFormat.EndRead();
			Assert.Equal(full, Sig(fromheaders, true));
		}

		[Fact]
		public void ColumnsInsertAndDeleteAcrossBranchAndMerge()
		{
			SFCLadderModel chart = Chart();
			string before = Sig(chart, true);
			// Inserting at column 0 shifts every unit right by one, so the merge moves to (1,3)
			// and its and-merges from 0,2 to 1,3. Deleting that column restores the first
			// signature.
			chart.InsertColumn(0, 0);
			SFCMergeModel merge = Assert.IsType<SFCMergeModel>(chart.GetChild(1, 3));
			Assert.Equal(new[] { 1, 3 }, merge.Children[0].Children.Select(a => a.X));
			Assert.Same(chart.GetChild(1, 4), merge.Down);
			chart.DeleteColumn(0, 0);
			Assert.Equal(before, Sig(chart, true));

			// Deleting S2's column takes S2 and the branch and merge columns above and below it,
			// also after a column inserted inside them moved it.
			chart.InsertColumn(1, 1);
			SFCBranchModel branch = (SFCBranchModel)chart.GetChild(0, 1);
			Assert.Equal(new[] { 4, 4 }, new[] { branch.Width, merge.Width });
			// Deleting column 3 at the merge's row removes S2 and the branch and merge columns
			// above and below it, leaving one column of width 1.
			chart.DeleteColumn(3, 3);
			Assert.Null(chart.GetChild(3, 2));
			Assert.Equal(new[] { 0 }, branch.Children[0].Children.Select(a => a.X));
			Assert.Equal(new[] { 0 }, merge.Children[0].Children.Select(a => a.X));
			Assert.Equal(new[] { 1, 1 }, new[] { branch.Width, merge.Width });

			// A jump with no transition above it is an error.
			chart.Remove(chart.GetChild(0, 5));
			Assert.Equal(SFCUnitModel.Status.Error, chart.GetChild(0, 6).CheckStatus);
		}
	}
}
