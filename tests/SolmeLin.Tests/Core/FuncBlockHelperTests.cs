/*
 * Checks FuncBlockHelper in both directions between operand texts and function-block C code:
 * AnalyzeStmt reads an assignment and names the global on its right, and ToValue and ToAssign
 * write an operand as C.
 */
using System.Text.RegularExpressions;
using SolmeLin.Core.Helpers;
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.Core
{
	public class FuncBlockHelperTests
	{
		/// <summary>
		/// Plain indexing leaves ConvertType NULL and a pointer cast sets it. X numbers are octal,
		/// so XBit[8] is X10, and CVDoubleWord indexes are offset by 200, so [5] is CV205. An added
		/// VWord or ZWord index becomes a V or Z suffix.
		/// </summary>
		[Theory]
		[InlineData("arg[2] = DWord[10];", "D10", ValueModel.Types.NULL)]
		[InlineData("arg[2]=XBit[8];", "X10", ValueModel.Types.NULL)]
		[InlineData("arg[2]=*((DWORD)(DWord+4));", "D4", ValueModel.Types.DWORD)]
		[InlineData("arg[2]=*((FLOAT)(DWord+4+VWord[1]));", "D4V1", ValueModel.Types.FLOAT)]
		[InlineData("arg[2]=CVDoubleWord[5];", "CV205", ValueModel.Types.NULL)]
		[InlineData("arg[2]=0x1F;", "H1F", ValueModel.Types.DHEX)]
		[InlineData("arg[2]=DWord[10+ZWord[3]];", "D10Z3", ValueModel.Types.NULL)]
		public void AssignmentsNameTheGlobalTheyRead(string stmt, string name, ValueModel.Types type)
		{
			FuncBlockAnalyzeReport_Assign report = Assert.IsType<FuncBlockAnalyzeReport_Assign>(FuncBlockHelper.AnalyzeStmt(stmt));
			// The left-hand side is reported as Source (the one caller reads it so).
			FuncBlockAnalyzeElement_Local local = Assert.IsType<FuncBlockAnalyzeElement_Local>(report.Source);
			Assert.Equal("arg", local.Name);
			Assert.Equal(2, local.Offset);
			FuncBlockAnalyzeElement_Global global = Assert.IsType<FuncBlockAnalyzeElement_Global>(report.Target);
			Assert.Equal(name, global.Name);
			Assert.Equal(type, global.ConvertType);
		}

		[Fact]
		public void NoAssignmentGivesNull()
		{
			// Nothing is reported without the closing semicolon or when the statement holds no
			// assignment.
			Assert.Null(FuncBlockHelper.AnalyzeStmt("arg[2] = DWord[10]"));
			Assert.Null(FuncBlockHelper.AnalyzeStmt("f(x);"));
		}

		/// <summary>
		/// The value type picks the form: D10 as a WORD is indexed, and as a DWORD is read through
		/// a pointer cast; constants lose their K or H prefix.
		/// </summary>
		[Theory]
		[InlineData("D10", ValueModel.Types.WORD, "DWord[10]")]
		[InlineData("D10", ValueModel.Types.DWORD, "*((DWORD)(DWord+10))")]
		[InlineData("D10V2", ValueModel.Types.WORD, "DWord[10+VWord[2]]")]
		[InlineData("CV210", ValueModel.Types.DWORD, "CVDoubleWord[10]")]
		[InlineData("X17", ValueModel.Types.BOOL, "XBit[15]")]
		[InlineData("K-5", ValueModel.Types.WORD, "-5")]
		[InlineData("H1F", ValueModel.Types.WORD, "0x1F")]
		public void OperandsBecomeCExpressions(string text, ValueModel.Types type, string c)
		{
			// These regexes let one format accept every operand kind in the rows.
			ValueModel vm = new ValueModel(null, new ValueFormat("S", type, true, true, 0, new Regex[] {
				ValueModel.VerifyBitRegex1, ValueModel.VerifyWordRegex1, ValueModel.VerifyDoubleWordRegex1,
				ValueModel.VerifyIntKValueRegex, ValueModel.VerifyIntHValueRegex }));
			vm.Text = text;
			Assert.Equal(c, FuncBlockHelper.ToValue(vm));
			Assert.Equal("arg[0] = " + c + ";", FuncBlockHelper.ToAssign(new FuncBlockAnalyzeElement_Local("arg", true, 0, ValueModel.Types.NULL), vm));
		}
	}
}
