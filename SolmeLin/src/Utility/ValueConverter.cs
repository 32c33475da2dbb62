using System;
using System.Globalization;
using System.Text;

namespace SolmeLin.Utility
{
    /// <summary>
    /// Number and text conversions shared by the instruction models: literal checks for C
    /// constants, octal address offsets, and the text encoding used when strings are saved.
    /// </summary>
    public static class ValueConverter
    {
        /// <summary>
        /// Text is saved as UTF-8 (so Chinese comments round-trip), or as UTF-16 when asked for.
        /// </summary>
        private static Encoding GetEncoding(bool _unicode)
        {
            return _unicode ? Encoding.Unicode : Encoding.UTF8;
        }

        public static byte[] GetBytes(this string text, bool _unicode = false)
        {
            return GetEncoding(_unicode).GetBytes(text);
        }

        /// <summary>
        /// The number of bytes GetBytes writes for the text, so a length prefix can go first.
        /// </summary>
        public static int GetLength(this string text)
        {
            return GetEncoding(false).GetByteCount(text);
        }

        public static string ParseToString(this byte[] bytes, bool _unicode = false)
        {
            return GetEncoding(_unicode).GetString(bytes);
        }

        /// <summary>
        /// Reads the octal digits of a value as a decimal number: 1535 (octal 2777) gives 2777.
        /// X and Y addresses are numbered this way.
        /// </summary>
        public static int IntToDex(int value)
        {
            int result = 0;
            for (int scale = 1; value != 0; value /= 8, scale *= 10)
                result += (value % 8) * scale;
            return result;
        }

        /// <summary>
        /// Writes the value in the given number base (2, 8, 10 or 16).
        /// </summary>
        public static string NBase_ToString(this int value, int nbase)
        {
            return Convert.ToString(value, nbase).ToUpper();
        }

        public static bool AssertInt(string text)
        {
            int value;
            return int.TryParse(text, out value);
        }

        public static bool AssertUInt(string text)
        {
            uint value;
            return uint.TryParse(text, out value);
        }

        public static bool AssertShort(string text)
        {
            short value;
            return short.TryParse(text, out value);
        }

        public static bool AssertUShort(string text)
        {
            ushort value;
            return ushort.TryParse(text, out value);
        }

        /// <summary>
        /// A finite float written with '.' as the decimal point, as in C code.
        /// </summary>
        public static bool AssertFloat(string text)
        {
            float value;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && !float.IsInfinity(value) && !float.IsNaN(value);
        }

        /// <summary>
        /// A C hex literal of one word: "0x" and one to four hex digits.
        /// </summary>
        public static bool AssertHex(string text)
        {
            return AssertHexDigits(text, 4);
        }

        /// <summary>
        /// A C hex literal of a double word: "0x" and one to eight hex digits.
        /// </summary>
        public static bool AssertDHex(string text)
        {
            return AssertHexDigits(text, 8);
        }

        private static bool AssertHexDigits(string text, int maxdigits)
        {
            if (text == null || text.Length < 3 || text.Length > 2 + maxdigits
             || text[0] != '0' || (text[1] != 'x' && text[1] != 'X'))
                return false;
            for (int i = 2; i < text.Length; i++)
                if (!Uri.IsHexDigit(text[i])) return false;
            return true;
        }
    }
}
