/*
 * Defines a compiled, case-insensitive Regex that also carries the names it supports, which
 * ValueFormat joins into its Supports text. It also defines the exception that time parsing
 * reports together with the failing format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolmeLin.Core.Models
{
    [Serializable]
    public class ValueRegex : Regex
    {
        private string[] supports;
        public ValueRegex(string _pattern, IEnumerable<string> _supports)
            : base(_pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase)
        {
            // Copies the names into a new array, so later changes to the caller's sequence do not
            // show here.
            supports = _supports.ToArray();
        }
        public IList<string> Supports
        {
            get
            {
                return supports;
            }
        }
    }

    [Serializable]
    public class ValueParseException : Exception
    {
        private ValueFormat format;
        public ValueFormat Format
        {
            get
            {
                return format;
            }
        }
        public ValueParseException(string msg, ValueFormat _format)
            : base(msg)
        {
            format = _format;
        }
    }
}
