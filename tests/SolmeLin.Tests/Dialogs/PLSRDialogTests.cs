using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Dialogs
{
	public class PLSRDialogTests
	{
		/// <summary>
		/// The PLSR dialog edits a clone's fields and writes them into its operands on Ensure
		/// (ParseBack, Y offsets in octal); a unit built from those operands shows the same fields,
		/// and the unused direction output Y2777 reads back as no direction bit.
		/// </summary>
		[Fact]
		public void FieldsReachTheOperandsAndComeBack()
		{
			LadderNetworkModel network = new TestHost().Project.MainDiagram.Children[0];
			var plsr = new PLSRModel(network);
			Assert.Equal(new[] { "D0", "K200", "Y0", "Y2777" }, plsr.Children.Select(c => c.Text));

			PLSRModel edit = plsr.Clone();
			edit.IArg = 100; edit.TAC = ValueModel.Bases.D; edit.IAC = 5; edit.IOut = 9; edit.UseDir = true; edit.IDir = 8;
			edit.ParseBack();
			Assert.Equal(new[] { "D100", "D5", "Y11", "Y10" }, edit.Children.Select(c => c.Text));

			PLSRModel copy = edit.Clone();
			Assert.Equal(new object[] { 100, ValueModel.Bases.D, 5, 9, true, 8 }, new object[] { copy.IArg, copy.TAC, copy.IAC, copy.IOut, copy.UseDir, copy.IDir });
			Assert.False(plsr.Clone().UseDir);
		}
	}
}
