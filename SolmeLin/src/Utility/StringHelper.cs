using System.Text.RegularExpressions;

namespace SolmeLin.Utility
{
    public static class StringHelper
    {
        /// <summary>
        /// A C identifier; callers check that the match covers the whole name.
        /// </summary>
        public static readonly Regex FuncName = new Regex(@"[A-Za-z_][A-Za-z0-9_]*");

        /// <summary>
        /// Shortens a text for display to at most maxlength characters, ending a cut text with "..".
        /// </summary>
        public static string Compress(this string text, int maxlength)
        {
            if (text == null || text.Length <= maxlength)
                return text;
            return text.Substring(0, maxlength - 2) + "..";
        }
    }
}
