/*
 * Checks how a CompareProjectModel snapshot handles function blocks: which blocks it keeps, how it
 * maps a character offset to a line and column, and how a CompareTextPair quotes a range of both
 * sides.
 */
using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Compare
{
	public class CompareFuncBlockTests
	{
		/// <summary>
		/// The snapshot of a project holding a block "fb" with the given code and a library block.
		/// </summary>
		private static CompareFuncBlockModel Snapshot(string code, out FuncBlockModel block)
		{
			ProjectModel project = new TestHost().Project;
			block = new FuncBlockModel(project, "fb");
			block.BuildAll(code);
			project.FuncBlocks.Add(block);
			project.FuncBlocks.Add(new FuncBlockModel(project, "lib", true));
			// Single throws unless exactly one compared block is left, so this also checks that
			// the snapshot drops the library block added just above.
			return (CompareFuncBlockModel)new CompareProjectModel(project).FuncBlocks.Single();
		}

		[Fact]
		public void SnapshotKeepsTheBlocksButTheLibrary()
		{
			FuncBlockModel block;
			CompareFuncBlockModel cmp = Snapshot("void f(){}", out block);
			Assert.Equal("fb", cmp.Name);
			Assert.Equal(block.KeyID, cmp.KeyID);
			Assert.Equal("void f(){}", cmp.Code);
		}

		[Theory]
		[InlineData(0, 1, 0)]
		[InlineData(1, 1, 1)]
		[InlineData(2, 1, 2)]
		[InlineData(3, 2, 0)]
		[InlineData(5, 2, 2)]
		[InlineData(7, 3, 0)]
		public void OffsetsGiveLineAndColumnFromZeroOnEveryLine(int offset, int line, int column)
		{
			FuncBlockModel block;
			CompareFuncBlockModel cmp = Snapshot("ab\ncde\nf", out block);
			int l = 0, c = 0;
			Assert.True(cmp.GetPosition(offset, ref l, ref c));
			Assert.Equal(line, l);
			Assert.Equal(column, c);
		}

		[Fact]
		public void TextPairQuotesTheCodeOfBothSides()
		{
			FuncBlockModel block;
			CompareFuncBlockModel cmp = Snapshot("int a;\nint b;", out block);
			// Ranges include both ends: the copy's 0 to 2 quotes the three characters "int", and 4
			// to 9 on the current side stops at the line end after "a;".
			CompareTextPair pair = new CompareTextPair(block, 4, 9, cmp, 0, 2);
			Assert.Equal("fb", pair.FuncBlockName);
			// Without an open editor the current side has no position; an excerpt stops at a line end.
			Assert.Equal("a;...", pair.Message);
			Assert.Equal("(1,0)int", pair.CmpMessage);
			pair.CmpStart = 11;
			pair.CmpEnd = 20;
			Assert.Equal("(2,4)b;...", pair.CmpMessage);
			int l = 0, c = 0;
			Assert.False(cmp.GetPosition(30, ref l, ref c));
			pair.CmpStart = 30;
			Assert.Equal(string.Empty, pair.CmpMessage);
		}
	}
}
