/*
 * Reads pulse-parameter tables out of a C function's body, edits them, saves them back and then
 * rereads the rebuilt code. Body builds a one-function block whose comment carries the table's
 * attribute and whose parameter P has the given type. Each params model fills its elements from
 * the P[i] assignments, and SaveAndClose rewrites the body. Reread then fetches the new body block
 * from the same model.
 */
using System.Linq;
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.FuncBlock
{
	public class ParamsModelTests
	{
		private static FuncBlock_Local Body(string attribute, string argtype, string body)
		{
			ProjectModel project = new ProjectModel(null);
			FuncBlockModel model = new FuncBlockModel(project, "Pulse");
			project.FuncBlocks.Add(model);
			// The attribute goes in the line comment directly above the function header.
			model.BuildAll("// " + attribute + " pulse table\nvoid SetParams(" + argtype + "* P)\n{" + body + "\n}\n");
			return model.Root.Childrens.OfType<FuncBlock_Local>().Single();
		}

		private static FuncBlock_Local Reread(FuncBlock_Local old)
		{
			// SaveAndClose leaves the model with a rebuilt tree, so the body is fetched again
			// rather than reused.
			return old.Model.Root.Childrens.OfType<FuncBlock_Local>().Single();
		}

		[Fact]
		public void PlsrReadsFrequencyAndPulsePairsAndSaveRewritesTheBody()
		{
			// P[0] and P[1] form segment 1 as frequency and pulse number, and P[5] is segment 3's
			// number. The table therefore has three rows, with the gaps read as 0; x = 1 is not a
			// table entry.
			FuncBlock_Local body = Body("[PLSRParams]", "UWORD", "\n\tP[0] = 1000; // f1\n\tP[1] = 200;\n\tP[5] = 300;\n\tx = 1;");
			Assert.True(PLSRParamsModel.Assert(body));
			// A UWORD parameter matches the single-word PLSR table but not the double-word one.
			Assert.False(DPLSRParamsModel.Assert(body));
			PLSRParamsModel plsr = new PLSRParamsModel(body);
			Assert.Equal(3, plsr.Count);
			Assert.Equal(new[] { 1000, 0, 0 }, plsr.Elements.Select(e => e.Freq));
			Assert.Equal(new[] { 200, 0, 300 }, plsr.Elements.Select(e => e.Number));
			Assert.Equal("300", plsr.Elements[2].Number_S);

			FuncBlockModel model = plsr.Parent;
			// Setting Count to 2 drops the third row, and row 2 is then edited through its text
			// fields.
			plsr.Count = 2;
			plsr.Elements[1].Freq_S = "500";
			plsr.Elements[1].Number_S = "40";
			// LoadFromDataGrid moves the edited text into Freq and Number, which is what gets
			// saved.
			foreach (PLSRParamsElement e in plsr.Elements) e.LoadFromDataGrid();
			plsr.SaveAndClose();

			Assert.StartsWith("// [PLSRParams] pulse table\nvoid SetParams(UWORD* P)\n{\n\tP[0] = 1000;", model.Code);
			Assert.EndsWith("\tP[3] = 40; // The pulse number of pulse segment 2 \n}\n", model.Code);
			// Lines that are not table entries are gone after the rewrite.
			Assert.DoesNotContain("x = 1", model.Code);
			PLSRParamsModel again = new PLSRParamsModel(model.Root.Childrens.OfType<FuncBlock_Local>().Single());
			Assert.Equal(new[] { 1000, 500 }, again.Elements.Select(e => e.Freq));
			Assert.Equal(new[] { 200, 40 }, again.Elements.Select(e => e.Number));
		}

		[Fact]
		public void DoubleWordTablesReadTheirLayoutsAndSaveWhatTheyRead()
		{
			// 70000 does not fit in 16 bits and -5 is negative; the DWORD table keeps both.
			FuncBlock_Local body = Body("[PLSRParams]", "DWORD", "\n\tP[0] = 70000;\n\tP[1] = -5;");
			Assert.True(DPLSRParamsModel.Assert(body));
			DPLSRParamsModel dplsr = new DPLSRParamsModel(body);
			Assert.Equal(70000, dplsr.Elements[0].Freq);
			Assert.Equal(-5, dplsr.Elements[0].Number);

			// The values read fit three entries per row (interval, frequency, pulse number): P[0]
			// is row 1's interval, and P[4] and P[5] are row 2's frequency and number.
			body = Body("[EPLSRParams]", "DWORD", "\n\tP[0] = 100;\n\tP[4] = 2000;\n\tP[5] = 30;");
			Assert.True(EPLSRParamsModel.Assert(body));
			EPLSRParamsModel eplsr = new EPLSRParamsModel(body);
			Assert.Equal(2, eplsr.Count);
			Assert.Equal(100, eplsr.Elements[0].Interval);
			Assert.Equal(2000, eplsr.Elements[1].Freq);
			Assert.Equal(30, eplsr.Elements[1].Number);
			eplsr.SaveAndClose();
			EPLSRParamsModel eagain = new EPLSRParamsModel(Reread(body));
			// Saving wrote back exactly what was read, with unset entries as 0.
			Assert.Equal(new[] { 100, 0 }, eagain.Elements.Select(e => e.Interval));
			Assert.Equal(new[] { 0, 30 }, eagain.Elements.Select(e => e.Number));

			// Direction reads as 1 from the leading entries, and P[6] and P[7] give row 2's end
			// frequency and pulse number.
			body = Body("[PTOParams]", "DWORD", "\n\tP[0] = 1;\n\tP[1] = 1;\n\tP[6] = 50;\n\tP[7] = 60;");
			Assert.True(PTOParamsModel.Assert(body));
			PTOParamsModel pto = new PTOParamsModel(body);
			Assert.Equal(2, pto.Count);
			Assert.Equal(1, pto.Direction);
			Assert.Equal(50, pto.Elements[1].FreqEnd);
			Assert.Equal(60, pto.Elements[1].Number);
			pto.SaveAndClose();
			PTOParamsModel pagain = new PTOParamsModel(Reread(body));
			Assert.Equal(2, pagain.Count);
			Assert.Equal(new[] { 0, 50 }, pagain.Elements.Select(e => e.FreqEnd));
		}

		[Fact]
		public void FollowParamsRoundTripTheirFiveOperands()
		{
			// This word table stores a double-word operand through a DWORD cast at P+0, and the
			// other entries as register reads, a constant or a hex value.
			FuncBlock_Local body = Body("[FOLLOWParams]", "WORD",
				"\n\t*((DWORD)(P+0)) = DWord[100];\n\tP[2] = DWord[10];\n\tP[3] = 5;\n\tP[4] = DWord[12+VWord[1]];\n\tP[5] = 0x10;");
			Assert.True(FOLLOWParamsModel.Assert(body));
			FOLLOWParamsModel follow = new FOLLOWParamsModel(body);
			// DWord[12+VWord[1]] comes back as D12V1, 5 as K5 and 0x10 as H10.
			Assert.Equal(new[] { "D100", "D10", "K5", "D12V1", "H10" },
				new[] { follow.Follow, follow.Period, follow.Profix, follow.Multiply, follow.Division }.Select(v => v.Text));
			// Only Period changes, and the other four operands must survive the save unchanged.
			follow.Period.Text = "D20";
			follow.SaveAndClose();
			FOLLOWParamsModel again = new FOLLOWParamsModel(Reread(body));
			Assert.Equal(new[] { "D100", "D20", "K5", "D12V1", "H10" },
				new[] { again.Follow, again.Period, again.Profix, again.Multiply, again.Division }.Select(v => v.Text));
		}

		[Fact]
		public void RampTimesUseTheAverageFrequency()
		{
			PLSRParamsElement plsr = new PLSRParamsElement(null, 0) { Freq = 500, Number = 1000 };
			Assert.Equal(1993, plsr.GetPlatTime(200, 10));
			PTOParamsElement pto = new PTOParamsElement(null, 0) { FreqStart = 100, FreqEnd = 500, Number = 300 };
			// A ramp from 100 to 500 averages 300 Hz, and 300 pulses at 300 Hz take 1000 ms.
			Assert.Equal(1000, pto.Time);
		}
	}
}
