using System.IO;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Dialogs
{
	public class CALLDialogTests
	{
		/// <summary>
		/// The interrupt number chosen in the dialog is written as the second operand and shown
		/// again when the unit is loaded.
		/// </summary>
		[Fact]
		public void ChosenInterruptNumberIsShownAfterLoading()
		{
			ProjectModel project = new TestHost().Project;
			LadderNetworkModel network = project.MainDiagram.Children[0];
			ATCHModel atch = (ATCHModel)LadderUnitModel.Create(network, LadderUnitModel.Types.ATCH);
			network.Add(atch);
			atch.ATCHID = atch.ATCHIDs[3];
			Assert.Equal("K3", atch.Children[1].Text);

			MemoryStream stream = new MemoryStream();
			atch.Save(new BinaryWriter(stream));
			stream.Position = 0;
			ATCHModel copy = (ATCHModel)LadderUnitModel.Create(network, new BinaryReader(stream));
			Assert.Same(atch.ATCHIDs[3], copy.ATCHID);
		}
	}
}
