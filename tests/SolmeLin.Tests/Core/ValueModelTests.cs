/*
 * Unit tests for how an operand parses its text into an address or a typed constant, rejects
 * malformed text, and shares per-address state once it is registered with a ValueManager. Each
 * test builds operands through Operand, sets Text, and then checks the parsed parts or the shared
 * store.
 */
using System.Text.RegularExpressions;
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.Core
{
	public class ValueModelTests
	{
		/// <summary>
		/// Builds an operand with no parent whose format accepts only texts that match the given
		/// regexes; the regexes passed in decide which of the cases below parse.
		/// </summary>
		private static ValueModel Operand(ValueModel.Types type, params Regex[] regexs)
		{
			return new ValueModel(null, new ValueFormat("S", type, true, true, 0, regexs));
		}

		[Theory]
		[InlineData("X17", ValueModel.Bases.X, 15, ValueModel.Bases.NULL, 0)]
		[InlineData("y2777", ValueModel.Bases.Y, 1535, ValueModel.Bases.NULL, 0)]
		[InlineData("M8000", ValueModel.Bases.M, 8000, ValueModel.Bases.NULL, 0)]
		[InlineData("D10V2", ValueModel.Bases.D, 10, ValueModel.Bases.V, 2)]
		[InlineData("CV235", ValueModel.Bases.CV, 235, ValueModel.Bases.NULL, 0)]
		[InlineData("K4M10", ValueModel.Bases.M, 10, ValueModel.Bases.NULL, 0)]
		public void AddressesSplitIntoBaseOffsetAndIndex(string text, ValueModel.Bases bas, int offset, ValueModel.Bases intra, int intraoffset)
		{
			ValueModel vm = Operand(ValueModel.Types.WORD, ValueModel.VerifyBitRegex1, ValueModel.VerifyWordRegex1,
				ValueModel.VerifyDoubleWordRegex1, ValueModel.BitWordRegex);
			vm.Text = text;
			Assert.Equal(text.ToUpper(), vm.Text);
			Assert.Equal(bas, vm.Base);
			Assert.Equal(offset, vm.Offset);
			Assert.Equal(intra, vm.Intra);
			Assert.Equal(intraoffset, vm.IntraOffset);
			Assert.Null(vm.Value);
		}

		[Fact]
		public void ConstantsCarryATypedValueAndAStore()
		{
			ValueModel word = Operand(ValueModel.Types.WORD, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex);
			word.Text = "H1F";
			Assert.Equal((short)31, word.Value);
			word.Text = "-12";
			Assert.Equal("K-12", word.Text);
			Assert.Equal(ValueModel.Bases.K, word.Base);
			Assert.Equal("-12", word.Store.ShowValue);

			ValueModel dword = Operand(ValueModel.Types.DWORD, ValueModel.VerifyIntKValueRegex);
			dword.Text = "K2147483648";
			// One past int.MaxValue is stored as a DWORD and comes back as int.MinValue.
			Assert.Equal(int.MinValue, dword.Value);

			ValueModel real = Operand(ValueModel.Types.FLOAT, ValueModel.VerifyFloatKValueRegex, ValueModel.QuickFloatKValueRegex);
			real.Text = "1.5";
			Assert.Equal("K1.5", real.Text);
			Assert.Equal(1.5f, real.Value);
		}

		[Theory]
		[InlineData("X8")]
		[InlineData("D")]
		[InlineData("Q1")]
		[InlineData("K1.5")]
		public void MalformedTextIsRejectedAndLeavesTheOperand(string text)
		{
			// Only bit, word and integer K texts are accepted here, so K1.5 fails, as do Q1, D
			// with no offset and X8, which has 8 as an octal digit.
			ValueModel vm = Operand(ValueModel.Types.WORD, ValueModel.VerifyBitRegex1, ValueModel.VerifyWordRegex1, ValueModel.VerifyIntKValueRegex);
			vm.Text = "D5";
			Assert.Throws<ValueParseException>(() => vm.Text = text);
			// Assert reports the same rejection as a non-null result rather than throwing.
			Assert.NotNull(vm.Assert(text));
			Assert.Equal("D5", vm.Text);
			Assert.Equal(5, vm.Offset);
		}

		[Fact]
		public void RegisteredOperandsShareOneEntryAndStorePerAddress()
		{
			ValueManager manager = new ValueManager();
			ValueModel a = Operand(ValueModel.Types.BOOL, ValueModel.VerifyBitRegex1);
			ValueModel b = Operand(ValueModel.Types.BOOL, ValueModel.VerifyBitRegex1);
			ValueModel k = Operand(ValueModel.Types.WORD, ValueModel.VerifyIntKValueRegex);
			a.Text = "X10";
			b.Text = "x10";
			k.Text = "K7";
			manager.Add(a);
			manager.Add(b);
			manager.Add(k);
			Assert.Same(a.Store, b.Store);
			Assert.Same(manager["X10"], a.VIParent);
			Assert.Equal("X10", a.VIParent.Name);
			a.Comment = "start";
			Assert.Equal("start", b.Comment);
			a.Store.Value = 1;
			Assert.Equal("1", b.Store.ShowValue);
			// A constant has no address entry, so its store hangs off EmptyInfo, which is also
			// what the indexer gives for the unknown name Q1.
			Assert.Same(manager.EmptyInfo, k.Store.Parent);
			Assert.Equal((short)7, k.Store.Value);
			// A new text moves the registration to the new address.
			b.Text = "X11";
			Assert.NotSame(a.Store, b.Store);
			Assert.Equal("X11", b.VIParent.Name);
			Assert.Same(manager.EmptyInfo, manager["Q1"]);
		}
	}
}
