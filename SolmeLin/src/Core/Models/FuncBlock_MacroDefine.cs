/*
 * Keeps a define macro as source text, replacement text and a name. It also holds two shared
 * patterns that split define text into a name and a body: one for plain names, one for a name with
 * a parenthesised argument list.
 */
using System;
using System.Text.RegularExpressions;

namespace SolmeLin.Core.Models
{
    public class FuncBlock_MacroDefine : FuncBlock_Macro
    {
        private String srctext;
        private String dsttext;
        private String srcname;

        public FuncBlock_MacroDefine(FuncBlockModel _model, String _srctext, String _dsttext, String _srcname = null) 
            : base(_model , Types.Define)
        {
            srctext = _srctext;
            dsttext = _dsttext;
            // When no name is given, the whole source text serves as the name.
            srcname = _srcname ?? _srctext;
        }

        public String SrcText
        {
            get { return srctext; }
        }

        public String DstText
        {
            get { return dsttext; }
        }

        public String SrcName
        {
            get { return srcname; }
        }

        public static readonly Regex Regex_SrcText_NameOnly = new Regex(@"^\s*([_A-Za-z][_A-Za-z0-9]*)\s+(.*)\s*$", RegexOptions.Compiled);
        /// <summary>
        /// For "MAX(a,b) ((a)&gt;(b))", group 2 is "MAX", group 3 is "a,b" and group 4 is
        /// "((a)&gt;(b))". An empty argument list, as in "F() x", fails because [^\)]+ needs at
        /// least one character.
        /// </summary>
        public static readonly Regex Regex_SrcText_WithArgs = new Regex(@"^\s*(([^\(]+)\(([^\)]+)\))\s+(.*)\s*$", RegexOptions.Compiled);
    }
}
