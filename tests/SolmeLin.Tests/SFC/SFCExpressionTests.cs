/*
 * Tests the SFC expression parser. Parse builds an expression on a transition that belongs to no
 * chart, and Shape prints the tree in prefix form, so the way operators bind can be checked as a
 * single string. The tests cover precedence, left-to-right chains, brackets, error messages with
 * their positions, and the typed compile of an expression unit.
 */
using System.Linq;
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.SFC
{
	[Collection(SFCTestHost.Alone.Name)]
	public class SFCExpressionTests
	{
		private static SFCExpression Parse(string text)
		{
			// The host is built only for its side effect; its reference is dropped.
			new SFCTestHost();
			return new SFCExpression(new SFCTransformModel(null), text);
		}

		/// <summary>
		/// The tree in prefix form, each operator with its operands in brackets.
		/// </summary>
		private static string Shape(SFCExprTree tree)
		{
			if (tree.IsAtomics()) return tree.Atomics;
			string args = string.Join(" ", tree.Children.Select(Shape));
			if (tree.OpLoc == SFCExprOperLocation.PREFIX) return string.Format("({0} {1})", SFCExprOperInfo.Infos[(int)tree.Operator].Text, args);
			// A node with no operator adds no bracket of its own and prints only its children.
			if (tree.Opers.Count == 0) return args;
			// Only the first operator is printed, so a chain such as 10 - 4 - 3 shows as one node
			// holding every operand.
			return string.Format("({0} {1})", SFCExprOperInfo.Infos[(int)tree.Opers[0]].Text, args);
		}

		[Fact]
		public void OperatorsBindByTheirGroup()
		{
			SFCExpression expr = Parse("NOT M0 AND DD0 + DD2 * 2 > DD10 - 1 OR MEP X1");
			Assert.Empty(expr.Errors);
			Assert.Equal("(or (and (not M0) (> (+ DD0 (* DD2 2)) (- DD10 1))) (mep X1))", Shape(expr.Tree));
			Assert.Equal(ValueModel.Types.BOOL, expr.Tree.ReturnType);
			Assert.Equal(1, expr.Tree.GetGlobalTotal());

			// Equal operators chain left to right; a prefix minus binds tightest.
			expr = Parse("10 - 4 - 3 * -2 <= 12 AND 7 / 2 = 3");
			// Traced: 3 * -2 = -6, and 10 - 4 - (-6) = 12, so 12 <= 12 holds; 7 / 2 truncates to
			// 3, so the whole value is true.
			Assert.Equal("(and (<= (- 10 4 (* 3 (- 2))) 12) (= (/ 7 2) 3))", Shape(expr.Tree));
			Assert.Equal(true, expr.Tree.GetValue());
		}

		[Fact]
		public void BracketsMayEndWithAPrefixOperator()
		{
			SFCExpression expr = Parse("(M0 AND NOT M1) OR (1 + -2) * 3 < 0");
			Assert.Empty(expr.Errors);
			Assert.Equal("(or (and M0 (not M1)) (< (* (+ 1 (- 2)) 3) 0))", Shape(expr.Tree));
		}

		[Fact]
		public void UnknownOperandsAndUnbalancedBracketsAreReported()
		{
			SFCExprError error = Parse("M0 AND Q5").Errors[0];
			Assert.Contains("Q5", error.Message);
			// Q5 starts at offset 7 of "M0 AND Q5" and is two characters long.
			Assert.Equal(7, error.Index);
			Assert.Equal(2, error.Length);

			Assert.Equal("逻辑运算需要布尔值。", Parse("M0 AND D0").Errors[0].Message);

			error = Parse("(M0 AND M1").Errors[0];
			Assert.Equal("右括号缺失。", error.Message);
			Assert.Equal(0, error.Index);
			error = Parse("M0 AND M1)").Errors[0];
			Assert.Equal("左括号缺失。", error.Message);
			// The index points at the stray ")" at the end, whereas a missing ")" is reported at
			// the unmatched "(" at index 0.
			Assert.Equal(9, error.Index);
		}

		[Fact]
		public void ExprUnitCompilesItsFirstOperand()
		{
			new SFCTestHost();
			EXPRModel expr = Assert.IsType<EXPRModel>(LadderUnitModel.Create(null, LadderUnitModel.Types.EXPRD));
			expr.Parse(new[] { "DD0 + 2 * DD2", "D10" });
			expr.Compile();
			Assert.Empty(expr.Errors);
			Assert.Equal(ValueModel.Types.DWORD, expr.Expr.Tree.ReturnType);

			expr.Parse(new[] { "D0 + 1", "D10" });
			expr.Compile();
			// With D0, the expression no longer yields the DWORD the EXPRD unit needs.
			Assert.Equal("表达式返回类型不相符。", expr.Errors.Single().Message);
		}
	}
}
