/*
 * Checks ValueConverter's number and text conversions, case by case.
 */
using SolmeLin.Utility;
using Xunit;

namespace SolmeLin.Tests.Foundation
{
	public class ValueConverterTests
	{
		[Fact]
		public void OctalOffsetsReadAsDecimal()
		{
			// 1535 in octal is 2777, so IntToDex writes a number's octal digits as a decimal
			// value; 8 gives 10 the same way.
			Assert.Equal(2777, ValueConverter.IntToDex(1535));
			Assert.Equal(10, ValueConverter.IntToDex(8));
			Assert.Equal("17", 15.NBase_ToString(8));
		}

		[Fact]
		public void SavedTextRoundTripsWithItsLength()
		{
			string text = "X0 上升沿";
			byte[] bytes = text.GetBytes(false);
			// GetLength has to match the number of bytes GetBytes writes, not the string's
			// character count.
			Assert.Equal(bytes.Length, text.GetLength());
			Assert.Equal(text, bytes.ParseToString(false));
		}

		/// <summary>
		/// 2147483647 is int.MaxValue and 2147483648 is one past it, which only the unsigned check
		/// accepts. 40000 is above short's 32767 but within ushort.
		/// </summary>
		[Theory]
		[InlineData("2147483647", true, true, false, false)]
		[InlineData("2147483648", false, true, false, false)]
		[InlineData("-1", true, false, true, false)]
		[InlineData("40000", true, true, false, true)]
		[InlineData("1.5", false, false, false, false)]
		public void IntegerLiterals(string text, bool isint, bool isuint, bool isshort, bool isushort)
		{
			Assert.Equal(isint, ValueConverter.AssertInt(text));
			Assert.Equal(isuint, ValueConverter.AssertUInt(text));
			Assert.Equal(isshort, ValueConverter.AssertShort(text));
			Assert.Equal(isushort, ValueConverter.AssertUShort(text));
		}

		/// <summary>
		/// 1e40 is beyond float's range, and the comma is not taken as a decimal mark.
		/// </summary>
		[Theory]
		[InlineData("1.5", true)]
		[InlineData("-2e3", true)]
		[InlineData("1e40", false)]
		[InlineData("1,5", false)]
		[InlineData("abc", false)]
		public void FloatLiterals(string text, bool expected)
		{
			Assert.Equal(expected, ValueConverter.AssertFloat(text));
		}

		/// <summary>
		/// These cases put AssertHex's limit at four digits after 0x and AssertDHex's between five
		/// and nine digits. A bare 0x, a non-hex digit or a missing prefix fails both.
		/// </summary>
		[Theory]
		[InlineData("0x1F", true, true)]
		[InlineData("0XFFFF", true, true)]
		[InlineData("0x12345", false, true)]
		[InlineData("0x123456789", false, false)]
		[InlineData("0x", false, false)]
		[InlineData("0x1G", false, false)]
		[InlineData("1F", false, false)]
		public void HexLiterals(string text, bool ishex, bool isdhex)
		{
			Assert.Equal(ishex, ValueConverter.AssertHex(text));
			Assert.Equal(isdhex, ValueConverter.AssertDHex(text));
		}
	}
}
