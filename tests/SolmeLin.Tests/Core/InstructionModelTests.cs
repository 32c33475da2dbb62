using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.Core
{
	public class InstructionModelTests
	{
		/// <summary>
		/// A CALL of routine SUB (a WORD read and a BOOL written) in the main program's first network.
		/// </summary>
		private static CALLModel PlaceCall(out LadderDiagramModel sub)
		{
			ProjectModel project = new TestHost().Project;
			sub = new LadderDiagramModel(project, "SUB");
			project.Diagrams.Add(sub);
			sub.Args.Add(new LadderDiagramArgument { Name = "a", ValueType = ValueModel.Types.WORD, IOAccessable = IOAccessables.R });
			sub.Args.Add(new LadderDiagramArgument { Name = "b", ValueType = ValueModel.Types.BOOL, IOAccessable = IOAccessables.W });
			LadderNetworkModel network = project.MainDiagram.Children[0];
			CALLModel call = new CALLModel(network) { X = 11, Y = 2 };
			network.Add(call);
			call.Called = sub;
			call.Items[0].Register = "D0";
			call.Items[1].Register = "M1";
			return call;
		}

		private static void AssertSameCall(CALLModel expected, LadderUnitModel actual, bool withregisters)
		{
			CALLModel copy = Assert.IsType<CALLModel>(actual);
			Assert.Equal(expected.X, copy.X);
			Assert.Equal(expected.Y, copy.Y);
			Assert.Equal(expected.InstArgs, copy.InstArgs);
			Assert.Same(expected.Called, copy.Called);
			Assert.Equal(withregisters ? new[] { "D0", "M1" } : new[] { "", "" }, copy.Items.Select(i => i.Register));
		}

		[Fact]
		public void CallRoundTripsThroughXmlStreamAndHeaders()
		{
			LadderDiagramModel sub;
			CALLModel call = PlaceCall(out sub);
			Assert.Equal("SUB", call.Children[0].Text);
			// The copies are placed in a second network; placing links the callee by name.
			LadderDiagramModel main = call.Parent.Parent;
			main.AddNMore(1, 1);
			LadderNetworkModel network = main.Children[1];

			// XML carries the operands; the registers are rebuilt blank for the callee found by name.
			XElement xele = new XElement("Unit");
			call.Save(xele);
			LadderUnitModel fromxml = LadderUnitModel.Create(network, xele);
			network.Add(fromxml);
			AssertSameCall(call, fromxml, false);

			// The stream carries the registers; the callee is linked when the unit is placed.
			MemoryStream stream = new MemoryStream();
			call.Save(new BinaryWriter(stream));
			stream.Position = 0;
			LadderUnitModel fromstream = LadderUnitModel.Create(network, new BinaryReader(stream));
			Assert.Equal(stream.Length, stream.Position);
			network.Add(fromstream);
			AssertSameCall(call, fromstream, true);

			// Header form: the unit header and the CALL table.
			FileFormat.BeginWrite();
			LocatedFileHeader unit = FileFormat.AllocHeader(FileHeaderTypes.FHT_LADDER, 6 + 4 * call.Children.Count);
			LocatedFileHeader table = FileFormat.AllocHeader(FileHeaderTypes.CALLTable, 8 + 4 * call.Items.Count);
			call.Save((LadderUnitHeader)unit.Header);
			call.Save((CALLTableHeader)table.Header);
			stream = new MemoryStream();
			FileFormat.EndWrite(stream);
			stream.Position = 0;
			FileFormat.BeginRead(stream);
			LadderUnitModel fromheader = LadderUnitModel.Create(network, (LadderUnitHeader)FileFormat.GetHeader(unit.LPHeader, FileHeaderTypes.FHT_LADDER));
			network.Add(fromheader);
			((CALLModel)fromheader).Load((CALLTableHeader)FileFormat.GetHeader(table.LPHeader, FileHeaderTypes.CALLTable));
			FileFormat.EndRead();
			AssertSameCall(call, fromheader, true);
		}

		[Fact]
		public void RenamingAnArgumentToALaterArgumentsNameGetsASuffix()
		{
			LadderDiagramModel sub;
			PlaceCall(out sub);
			sub.Args[0].Name = "b";
			Assert.Equal(new[] { "b_1", "b" }, sub.Args.Select(a => a.Name));
		}

		[Fact]
		public void CallFollowsTheCalleesArguments()
		{
			LadderDiagramModel sub;
			CALLModel call = PlaceCall(out sub);
			sub.Args.Add(new LadderDiagramArgument { Name = "c" });
			Assert.Equal("[BOOL]c(No IO access)", call.Items[2].Name);
			sub.ReverseArgs(0, 3);
			Assert.Equal(new[] { "", "M1", "D0" }, call.Items.Select(i => i.Register));
			sub.Args.RemoveAt(0);
			Assert.Equal(new[] { "M1", "D0" }, call.Items.Select(i => i.Register));
			Assert.Equal(new[] { 0, 1 }, call.Items.Select(i => i.ID));
		}
			/// <summary>
		/// Every unit type is written under its mnemonic and read back as the same type and class.
		/// ECAM and the comment units hold WPF data and cannot be built without WPF.
		/// </summary>
		[Fact]
		public void EveryUnitTypeRoundTripsByItsMnemonic()
		{
			ProjectModel project = new TestHost().Project;
			LadderNetworkModel network = project.MainDiagram.Children[0];
			for (int i = 0; i <= (int)LadderUnitModel.Types.NULL; i++)
			{
				LadderUnitModel.Types type = (LadderUnitModel.Types)i;
				// An EPID's first loop mirrors its operands, so it is only placed with them (EPIDTests).
				if (type == LadderUnitModel.Types.ECAM || type == LadderUnitModel.Types.UNITCOMMENT || type == LadderUnitModel.Types.LINECOMMENT
					|| type == LadderUnitModel.Types.EPID)
					continue;
				LadderUnitModel unit = LadderUnitModel.Create(network, type);
				MemoryStream stream = new MemoryStream();
				unit.Save(new BinaryWriter(stream));
				stream.Position = 0;
				LadderUnitModel copy = LadderUnitModel.Create(network, new BinaryReader(stream));
				Assert.Equal(type, copy.Type);
				Assert.Equal(unit.GetType(), copy.GetType());
				unit.Dispose();
				copy.Dispose();
			}
			// Disposed ZRNR units leave the value manager's list.
			Assert.Empty(((ValueManager)project.ValueManager).ZRNRs);
		}
	}
}
