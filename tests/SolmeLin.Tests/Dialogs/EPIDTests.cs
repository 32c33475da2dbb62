using System;
using System.IO;
using System.Linq;
using SolmeLin.Core.Files;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Dialogs;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Dialogs
{
	public class EPIDTests
	{
		/// <summary>
		/// The PID dialog's job: the unit's operands fill its first loop, the dialog edits the loops,
		/// ParseBack writes the first loop back into the operands, and the file keeps every loop.
		/// </summary>
		[Fact]
		public void LoopsEditedInTheDialogReachTheOperandsAndTheFile()
		{
			ProjectModel project = new TestHost().Project;
			LadderNetworkModel network = project.MainDiagram.Children[0];
			EPIDModel epid = (EPIDModel)LadderUnitModel.Create(network, LadderUnitModel.Types.EPID);
			network.Add(epid);
			epid.Parse(new[] { "K1", "D100", "D200", "D202", "Y0" });
			EPIDItem loop = epid.Items.Single();
			Assert.Equal(new[] { 1, 100, 200, 202 }, new[] { loop.LoopIndex, loop.ArgStart, loop.Target, loop.Measure });
			Assert.Equal(Enum_EPIDOutputType.Y, loop.OutputType.E);

			// Opening in monitor mode shows the loop's operands until the dialog closes.
			epid.ValueManager.AsyncRead(epid, EPIDModel.Attribute_ViewReset);
			Assert.Equal(1, loop.VM_Target.Store.VisualRefNum);
			epid.ValueManager.AsyncRead(epid, EPIDModel.Attribute_ViewClear);
			Assert.Equal(0, loop.VM_Target.Store.VisualRefNum);

			loop.ArgStart = 300;
			loop.KB = 1.5f;
			epid.Items.Add(new EPIDItem(epid) { LoopIndex = 3, Name = "Loop 3" });
			epid.ParseBack();
			Assert.Equal(new[] { "K1", "D300", "D200", "D202", "Y0" }, epid.Children.Select(c => c.Text));

			FileFormat.BeginWrite();
			LocatedFileHeader unit = FileFormat.AllocHeader(FileHeaderTypes.FHT_LADDER, 6 + 4 * (epid.Children.Count + 1));
			epid.Save((LadderUnitHeader)unit.Header);
			MemoryStream stream = new MemoryStream();
			FileFormat.EndWrite(stream);
			stream.Position = 0;
			FileFormat.BeginRead(stream);
			EPIDModel copy = (EPIDModel)LadderUnitModel.Create(network, (LadderUnitHeader)FileFormat.GetHeader(unit.LPHeader, FileHeaderTypes.FHT_LADDER));
			FileFormat.EndRead();
			Assert.Equal(new[] { 1, 3 }, copy.Items.Select(i => i.LoopIndex));
			Assert.Equal(new[] { 300, 0 }, copy.Items.Select(i => i.ArgStart));
			Assert.Equal(1.5f, copy.Items[0].KB);
			Assert.Equal("Loop 3", copy.Items[1].Name);

			// Y outputs are numbered in octal, D outputs in decimal.
			loop.OutputAddr = 8;
			epid.ParseBack();
			Assert.Equal("Y10", epid.Children[4].Text);
			// A Y output is switched (a trigger, which may self-tune); a D output holds a value.
			Assert.Equal(3, loop.PIDModes.Length);
			loop.OutputType = loop.OutputTypes.Single(ot => ot.E == Enum_EPIDOutputType.D);
			Assert.Equal(2, loop.PIDModes.Length);
			loop.OutputAddr = 280;
			epid.ParseBack();
			Assert.Equal("D280", epid.Children[4].Text);
		}

		/// <summary>
		/// Reading the loop back from the PLC: 16-bit words arrive high byte first.
		/// </summary>
		[Fact]
		public void ParameterBlockReadFromThePLCFillsTheLoop()
		{
			byte[] d = new byte[80];
			Action<int, byte[]> put = (offset, bytes) => bytes.CopyTo(d, offset);
			put(0, BitConverter.GetBytes(2000));
			put(4, BitConverter.GetBytes(1.5f));
			put(8, BitConverter.GetBytes(3000f));
			put(28, BitConverter.GetBytes(900f));
			put(32, BitConverter.GetBytes(100f));
			// Direct 1, control mode 2 (P) and the user stability check share one word.
			put(36, BitConverter.GetBytes(13));
			put(50, BitConverter.GetBytes((ushort)2));
			put(68, BitConverter.GetBytes((ushort)1));
			put(72, BitConverter.GetBytes(90));
			for (int i = 0; i < d.Length; i += 2)
			{
				byte b = d[i];
				d[i] = d[i + 1];
				d[i + 1] = b;
			}
			EPIDItem loop = new EPIDItem(null);
			loop.ReadArgs(d);
			Assert.Equal(2000, loop.TS);
			Assert.Equal(new[] { 1.5f, 3000f, 100f, 900f }, new[] { loop.KB, loop.TI, loop.V0, loop.V1 });
			Assert.Equal(1, loop.Direct);
			Assert.Equal(Enum_PIDControl.P, loop.CtrlMode);
			Assert.Equal(Enum_EPIDStabCheck.User, loop.StabCheck);
			Assert.Equal(2, loop.PIDMode);
			Assert.True(loop.IsSeEn);
			Assert.Equal(90, loop.NSP);
			// The pages whose values came from the PLC are marked in the dialog's tree.
			Assert.Equal(EPIDItem.Mask_Argument | EPIDItem.Mask_Round | EPIDItem.Mask_Self, loop.ModifyMask);
			Assert.Throws<ArgumentException>(() => loop.ReadArgs(new byte[79]));
		}

		/// <summary>
		/// Prev and Next walk a loop's pages by their index in the tree.
		/// </summary>
		[Fact]
		public void LoopPagesKeepPageOrderAndFollowTheLoop()
		{
			EPIDItem loop = new EPIDItem(null) { Name = "Tank" };
			EPIDTreeLoopItem tree = new EPIDTreeLoopItem(loop);
			Assert.Same(tree, loop.Tree);
			Assert.Equal(new[] { Enum_EPIDTreeItemType.Base, Enum_EPIDTreeItemType.Argument, Enum_EPIDTreeItemType.Round,
				Enum_EPIDTreeItemType.Self, Enum_EPIDTreeItemType.ArgStart }, tree.Items.Select(i => i.E).ToArray());
			string header = null;
			tree.Items[0].PropertyChanged += (s, e) => header = tree.Items[0].Header;
			loop.Name = "Boiler";
			Assert.Equal("Boiler", header);
			tree.Dispose();
			Assert.Null(loop.Tree);
		}
	}
}
