/*
 * Builds function-block C code into a block tree and checks its shape: macros, typedefs, function
 * headers with their bodies, nested scopes and statements. It also checks the breakpoints that
 * statements get, the operand types a CALLM derives from a function, and whole-word lookups for
 * renaming. Block offsets index into FuncBlockModel.Code, and Text turns a block back into its
 * source.
 */
using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using Xunit;
using Block = SolmeLin.Core.Models.FuncBlock;

namespace SolmeLin.Tests.FuncBlock
{
	public class FuncBlockTreeTests
	{
		/// <summary>
		/// Each line of Code produces one kind of block. The top-level indexes asserted below
		/// follow this order: include, define, typedef, comment, header, body.
		/// </summary>
		private const string Code =
			"#include \"downlib.h\"\n" +
			"#define MAX(a,b) ((a)>(b)?(a):(b))\n" +
			"typedef struct point { WORD x; WORD y; } POINT, *PPOINT;\n" +
			"/* [FOLLOWParams] copies the word */\n" +
			"void Copy(WORD* src, DWORD* dst)\n" +
			"{\n" +
			"\tint i = 0, n = 4; // loop\n" +
			"\tif (src[0] > 0) {\n" +
			"\t\twhile (i < n) { dst[i] = src[i]; i++; }\n" +
			"\t}\n" +
			"\treturn;\n" +
			"}\n";

		private static string Text(FuncBlockModel model, Block block)
		{
			// IndexEnd is inclusive, hence the +1 in the length.
			return model.Code.Substring(block.IndexStart, block.IndexEnd - block.IndexStart + 1);
		}

		[Fact]
		public void BuildReadsMacrosTypesFunctionsAndNestedScopes()
		{
			ProjectModel project = new ProjectModel(null);
			FuncBlockModel model = new FuncBlockModel(project, "Block");
			project.FuncBlocks.Add(model);
			model.BuildAll(Code);
			// These are only the top-level blocks; nested ones hang under each FuncBlock_Local's
			// Childrens.
			var top = model.Root.Childrens;

			Assert.Equal(FuncBlock_Macro.Types.Include, Assert.IsType<FuncBlock_Macro>(top[0]).Type);
			FuncBlock_MacroDefine define = Assert.IsType<FuncBlock_MacroDefine>(top[1]);
			Assert.Equal("MAX", define.SrcName);
			Assert.Equal("((a)>(b)?(a):(b))", define.DstText);

			FuncBlock_Typedef typedef = Assert.IsType<FuncBlock_Typedef>(top[2]);
			Assert.Equal("point", typedef.OldType.Name);
			Assert.Equal(new[] { "POINT", "PPOINT" }, typedef.NewTypes.Select(t => t.Name));
			// PPOINT is declared with one '*', so it becomes a pointer type name of level 1.
			Assert.Equal(1, Assert.IsType<FuncBlock_PointerTypename>(typedef.NewTypes.Last()).Level);

			FuncBlock_FuncHeader header = Assert.IsType<FuncBlock_FuncHeader>(top[4]);
			// The block comment just before the header is linked to it, and the comment's
			// bracketed tag becomes the function's Attribute.
			Assert.Same(top[3], header.Comment);
			FuncModel func = header.FuncModel;
			Assert.Equal("Copy", func.Name);
			Assert.Equal("[FOLLOWParams]", func.Attribute);
			Assert.Equal(2, func.ArgCount);
			Assert.Equal("DWORD", func.GetArgType(1));
			Assert.Equal("dst", func.GetArgName(1));
			// The model belongs to a project, so the function it builds also appears in
			// project.Funcs.
			Assert.Same(func, project.Funcs.Single());

			FuncBlock_Local body = Assert.IsType<FuncBlock_Local>(top[5]);
			Assert.Same(body, header.Block);
			Assert.Same(header, body.FuncHeader);
			Assert.Equal('}', model.Code[body.IndexEnd]);
			// The parameters appear in the body as assigns that have no declaration of their own
			// there.
			Assert.Equal(new[] { "src", "dst" }, body.VirtualAssigns.Select(a => a.Name));
			Assert.Equal("Copy", body.Namespace);

			// "int i = 0, n = 4;" is one series holding both names, and the trailing line comment
			// follows it as a block of its own.
			FuncBlock_AssignmentSeries decl = Assert.IsType<FuncBlock_AssignmentSeries>(body.Childrens[0]);
			Assert.Equal(new[] { "i", "n" }, decl.Defines.Select(d => d.Name));
			Assert.IsType<FuncBlock_Comment>(body.Childrens[1]);
			FuncBlock_IfHeader ifheader = Assert.IsType<FuncBlock_IfHeader>(body.Childrens[2]);
			// The condition's text leaves out the parentheses around it.
			Assert.Equal("src[0] > 0", Text(model, ifheader.Cond));
			FuncBlock_Local ifbody = Assert.IsType<FuncBlock_Local>(body.Childrens[3]);
			Assert.IsType<FuncBlock_WhileHeader>(ifbody.Childrens[0]);
			FuncBlock_Local loop = Assert.IsType<FuncBlock_Local>(ifbody.Childrens[1]);
			// Each statement ending in ';' inside the loop body is a block of its own.
			Assert.Equal(new[] { "dst[i] = src[i];", "i++;" }, loop.Childrens.Select(b => Text(model, b)));
			Assert.IsType<FuncBlock_Return>(body.Childrens[4]);

			// The innermost block at an offset, as the editor's hint layer gets it.
			int offset = Code.IndexOf("i++");
			// GetBlock returns the innermost block at the offset, not the enclosing loop or
			// function body.
			Assert.Same(loop.Childrens[1], model.GetBlock(offset));
			Assert.Same(loop, loop.Childrens[1].Parent);
		}

		[Fact]
		public void StatementsInFunctionsCarryABreakpointAtTheirAddressInTheCode()
		{
			// With no project, the model still builds.
			FuncBlockModel model = new FuncBlockModel(null, "Block");
			model.BuildAll(Code);
			// This collects only the statements among the function body's direct children, and the
			// second of them is the return.
			var statements = model.Root.Childrens.OfType<FuncBlock_Local>().Single().Childrens.OfType<FuncBlock_Statement>().ToList();
			Assert.Equal(2, statements.Count);
			foreach (FuncBlock_Statement statement in statements)
			{
				Assert.Equal(statement.IndexStart, statement.Breakpoint.Address);
				Assert.Same(statement, statement.Breakpoint.Parent);
			}
			Assert.Equal(Code.IndexOf("return"), statements[1].Breakpoint.Address);
			FuncBlock_Typedef typedef = model.Root.Childrens.OfType<FuncBlock_Typedef>().Single();
			// Struct members carry no breakpoint.
			Assert.All(((FuncBlock_Struct)typedef.OldType).Childrens, member => Assert.Null(member.Breakpoint));

			FuncBrpoModel old = statements[0].Breakpoint;
			// A rebuild makes new blocks: the old breakpoint loses its parent and the old
			// statement loses its breakpoint, so nothing from the previous tree stays linked.
			model.BuildAll(Code);
			Assert.Null(old.Parent);
			Assert.Null(statements[0].Breakpoint);
		}

		[Fact]
		public void ACallOfAFunctionTakesOneRegisterOperandPerArgumentTypedAfterIt()
		{
			FuncBlockModel model = new FuncBlockModel(null, "Block");
			model.BuildAll("void F(BIT* b, FLOAT* f, UDWORD* u) { }");
			FuncModel func = model.Funcs.Single();
			LadderUnitModel unit = LadderUnitModel.Create(null, LadderUnitModel.Types.CALLM);
			// The first operand is the function name, followed by one operand per argument. The
			// child types show STRING for the name and each argument's type, with BIT read as
			// BOOL.
			unit.Parse(func, new[] { "F", "M1", "???", "D10" }, LadderUnitModel.Types.CALLM);
			Assert.Same(func, unit.Func);
			Assert.Equal(new[] { "F", "M1", "???", "D10" }, unit.InstArgs);
			Assert.Equal("STRING BOOL FLOAT UDWORD", string.Join(" ", unit.Children.Select(c => c.Type)));
			// The overload without a function still checks operands, and it rejects K1 where the
			// FLOAT argument goes.
			Assert.Throws<ValueParseException>(() => unit.Parse(new[] { "F", "M1", "K1", "D10" }));
		}

		[Fact]
		public void RenameFindsEveryWholeUseOfTheWordEvenSideBySide()
		{
			string text = "\tW[0] = cnt*cnt + cnt2;\n";
			// Index 8, the first cnt, puts the cursor on that word.
			HintLayerSurrounding info = new HintLayerSurrounding(text, text.IndexOf("cnt"), null);
			Assert.Equal("cnt", info.Word);
			// In cnt*cnt the uses at 8 and 12 have only '*' between them, while cnt2 at 18 is not
			// a whole-word match.
			Assert.Equal(new[] { 8, 12 }, info.Uses(text));
		}
	}
}
