using System.IO;
using System.Linq;
using SolmeLin.Core.Files;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Dialogs
{
	public class HSCSDialogTests
	{
		/// <summary>
		/// A row as the dialog's Add fills it: the texts go to the operands and to the grid's copies.
		/// </summary>
		private static HSCSItem AddRow(HSCSModel hscs, string target, string callname)
		{
			HSCSItem item = new HSCSItem(hscs) { ID = hscs.Items.Count };
			item.Target.Text = target;
			item.S_Target = target;
			item.CallName.Text = callname;
			item.S_CallName = callname;
			hscs.Items.Add(item);
			return item;
		}

		/// <summary>
		/// Rows filled in the dialog (a routine call with its argument register, a coil set) come
		/// back from the file as the dialog shows them, so its Ensure writes the same texts back.
		/// </summary>
		[Fact]
		public void RowsComeBackFromTheFileAsTheDialogShowsThem()
		{
			ProjectModel project = new TestHost().Project;
			LadderDiagramModel sub = new LadderDiagramModel(project, "SUB");
			project.Diagrams.Add(sub);
			sub.Args.Add(new LadderDiagramArgument { Name = "a", ValueType = ValueModel.Types.WORD, IOAccessable = IOAccessables.R });
			LadderNetworkModel network = project.MainDiagram.Children[0];
			HSCSModel hscs = (HSCSModel)LadderUnitModel.Create(network, LadderUnitModel.Types.HSCS);
			network.Add(hscs);
			AddRow(hscs, "K100", "SUB").Args[0].Register = "D10";
			AddRow(hscs, "D20", "#(SET Y10)");
			hscs.Parse(new[] { "CV235", "K2147483647", "K2" });

			FileFormat.BeginWrite();
			LocatedFileHeader unit = FileFormat.AllocHeader(FileHeaderTypes.FHT_LADDER, 6 + 4 * (hscs.Children.Count + 1));
			hscs.Save((LadderUnitHeader)unit.Header);
			LocatedFileHeader table = FileFormat.AllocHeader(FileHeaderTypes.HSCSTable, 10 + 4 * 2);
			hscs.Save((HSCSTableHeader)table.Header);
			MemoryStream stream = new MemoryStream();
			FileFormat.EndWrite(stream);
			stream.Position = 0;
			FileFormat.BeginRead(stream);
			HSCSModel copy = (HSCSModel)LadderUnitModel.Create(network, (LadderUnitHeader)FileFormat.GetHeader(unit.LPHeader, FileHeaderTypes.FHT_LADDER));
			copy.Load((HSCSTableHeader)FileFormat.GetHeader(table.LPHeader, FileHeaderTypes.HSCSTable));
			FileFormat.EndRead();

			Assert.Equal(new[] { "K100", "D20" }, copy.Items.Select(i => i.S_Target).ToArray());
			Assert.Equal(new[] { "SUB", "#(SET Y10)" }, copy.Items.Select(i => i.S_CallName).ToArray());
			Assert.Same(sub, copy.Items[0].Called);
			Assert.Equal("D10", copy.Items[0].Args[0].Register);
			Assert.True(copy.Items[1].IsCoilSet);
			Assert.Equal("Y10", copy.Items[1].S_Coil);
		}
	}
}
