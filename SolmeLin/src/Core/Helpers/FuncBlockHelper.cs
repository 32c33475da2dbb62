/*
 * Translates single assignment statements written in a function block's C-like text into PLC
 * element descriptions, and builds such text back from element values. AnalyzeStmt strips spaces
 * and splits "target=source;" with Regex_Assign, then hands each side to AnalyzeElement.
 * AnalyzeElement turns literals into K or H constants and recognises element arrays such as
 * DWord[10], cast forms such as *((WORD)(DWord+10)) and index-register forms. It wraps the result
 * as a global element name or a local array variable. In the other direction, ToAssign and ToValue
 * write C text from a local element and a ValueModel. The report and element classes are small
 * holders tagged by a Types value, so callers switch on Type before casting to a subclass.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using SolmeLin.Core;
using SolmeLin.Core.Models;
using SolmeLin.Utility;
using SolmeLin.Device;

namespace SolmeLin.Core.Helpers
{
    /// <summary>
    /// Abstract with only static members, so it is used through the class name and is never
    /// instantiated.
    /// </summary>
    public abstract class FuncBlockHelper
    {

        /// <summary>
        /// Only space characters are removed before matching; tabs and other whitespace stay. So
        /// "DWord[10] = 5;" becomes "DWord[10]=5;", and Regex_Assign yields "DWord[10]" and "5".
        /// Text that does not end in ';' or has no '=' before it returns null. Either side may come
        /// back null from AnalyzeElement and is stored as is.
        /// </summary>
        public static FuncBlockAnalyzeReport AnalyzeStmt(String stmt){
        Match inmatch = null;
        stmt = stmt.Replace (" ", "");
		inmatch = Regex_Assign.Match (stmt);
		if (inmatch.Success) {
			String mtarget = inmatch.Groups[1].Value;
			String msource = inmatch.Groups [2].Value;
			FuncBlockAnalyzeElement _target = AnalyzeElement (mtarget);
			FuncBlockAnalyzeElement _source = AnalyzeElement (msource);
			return new FuncBlockAnalyzeReport_Assign (_target, _source);
		}
		return null;
		}
        /// <summary>
        /// Returns the description of one side of an assignment, or null when no form matches.
        /// Literals are tried first and return at once. Otherwise the six array patterns run, then
        /// the six index-register patterns, and a later match overwrites the name, offset and type
        /// set by an earlier one. A plain identifier with no brackets matches none of them and
        /// gives null.
        /// </summary>
        private static FuncBlockAnalyzeElement AnalyzeElement(String item){
            MatchCollection matches = null;
            ValueModel.Types vmtype = ValueModel.Types.NULL;
            String vminame = null;
            String vmname = null;
            int vmoffset = -1;
            int vmoffset2 = -1;
            // The first literal check that passes fixes the type, so reordering these checks
            // changes the type given to a literal that several of them accept. Decimal forms keep
            // their text behind a K prefix, so "5" becomes "K5".
            if (ValueConverter.AssertInt(item))
                return new FuncBlockAnalyzeElement_Global(String.Format("K{0:s}", item), ValueModel.Types.DWORD);
            if(ValueConverter.AssertUInt(item))
                return new FuncBlockAnalyzeElement_Global(String.Format("K{0:s}", item), ValueModel.Types.UDWORD);
            if (ValueConverter.AssertShort(item))
                return new FuncBlockAnalyzeElement_Global(String.Format("K{0:s}", item), ValueModel.Types.WORD);
            if (ValueConverter.AssertUShort(item))
                return new FuncBlockAnalyzeElement_Global(String.Format("K{0:s}", item), ValueModel.Types.UWORD);
            if(ValueConverter.AssertFloat(item))
                return new FuncBlockAnalyzeElement_Global(String.Format("K{0:s}", item), ValueModel.Types.FLOAT);
            // Hex forms drop their first two characters and take an H prefix, so "0x1F" would
            // become "H1F".
            if (ValueConverter.AssertDHex(item))
                return new FuncBlockAnalyzeElement_Global(String.Format("H{0:s}", item.Substring(2)), ValueModel.Types.DHEX);
            if (ValueConverter.AssertHex(item))
                return new FuncBlockAnalyzeElement_Global(String.Format("H{0:s}", item.Substring(2)), ValueModel.Types.HEX);

            // A bare element such as "MBit[12]" sets name MBit and offset 12, and leaves the type
            // NULL.
            matches = Regex_Array.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                // The group holds only digits, but a run too long for Int32 makes int.Parse throw
                // OverflowException. The same holds for every offset parsed below.
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.NULL;
            }
            // Each cast form records the type named in its cast. So "*((WORD)(DWord+10))" gives
            // name DWord, offset 10, type WORD, and text after the closing brackets does not stop
            // the match.
            matches = Regex_ArrayToWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.WORD;
            }
            
            matches = Regex_ArrayToDoubleWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.DWORD;
            }
            
            matches = Regex_ArrayToUnsignedWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.UWORD;
            }
            matches = Regex_ArrayToUnsignedDoubleWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.UDWORD;
            }
            matches = Regex_ArrayToFloat.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.FLOAT;
            }
            // Known element names become global element text. X and Y offsets pass through
            // IntToDex first, and EX and EY add 1000 to that result. EAI and EAO add 100, and
            // CVDoubleWord adds 200. So "CVDoubleWord[3]" gives "CV203" and "EAIWord[4]" gives
            // "AI104".
            if (vmname != null)
            {
                switch (vmname)
                {
                    case "XBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("X{0:d}", ValueConverter.IntToDex(vmoffset)), vmtype);
                    case "YBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("Y{0:d}", ValueConverter.IntToDex(vmoffset)), vmtype);
                    case "EXBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("X{0:d}", 1000 + ValueConverter.IntToDex(vmoffset)), vmtype);
                    case "EYBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("Y{0:d}", 1000 + ValueConverter.IntToDex(vmoffset)), vmtype);
                    case "MBit":
                        // M, S, C, T and the word bases use the offset unchanged, so "MBit[12]"
                        // becomes "M12".
                        return new FuncBlockAnalyzeElement_Global(String.Format("M{0:d}", vmoffset), vmtype);
                    case "SBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("S{0:d}", vmoffset), vmtype);
                    case "CBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("C{0:d}", vmoffset), vmtype);
                    case "TBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("T{0:d}", vmoffset), vmtype);
                    case "DWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("D{0:d}", vmoffset), vmtype);
                    case "VWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("V{0:d}", vmoffset), vmtype);
                    case "ZWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("Z{0:d}", vmoffset), vmtype);
                    case "AIWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AI{0:d}", vmoffset), vmtype);
                    case "AOWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AO{0:d}", vmoffset), vmtype);
                    case "TVWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("TV{0:d}", vmoffset), vmtype);
                    case "CVWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("CV{0:d}", vmoffset), vmtype);
                    case "CVDoubleWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("CV{0:d}", vmoffset + 200), vmtype);
                    case "EAIWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AI{0:d}", 100 + vmoffset), vmtype);
                    case "EAOWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AO{0:d}", 100 + vmoffset), vmtype);
                    // Any other name is taken as a local array variable with IsArray true and the
                    // parsed cast type. So "*((FLOAT)(buf+2))" gives local buf at offset 2,
                    // converted to FLOAT.
                    default:
                        return new FuncBlockAnalyzeElement_Local(vmname, true, vmoffset, vmtype);
                }
            }
            
            // Reached only when no array form matched, since every branch of the switch above
            // returns. These patterns add group 3, the register letter V or Z, and group 4, its
            // index. "DWord[10+VWord[2]]" gives name DWord, offset 10, register V, index 2.
            matches = Regex_Intra.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.NULL;
                vminame = matches[0].Groups[3].Value;
                vmoffset2 = int.Parse(matches[0].Groups[4].Value);
            }
            matches = Regex_IntraToWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.WORD;
                vminame = matches[0].Groups[3].Value;
                vmoffset2 = int.Parse(matches[0].Groups[4].Value);
            }
            matches = Regex_IntraToDoubleWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.DWORD;
                vminame = matches[0].Groups[3].Value;
                vmoffset2 = int.Parse(matches[0].Groups[4].Value);
            }
            matches = Regex_IntraToUnsignedWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.UWORD;
                vminame = matches[0].Groups[3].Value;
                vmoffset2 = int.Parse(matches[0].Groups[4].Value);
            }
            matches = Regex_IntraToUnsignedDoubleWord.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.UDWORD;
                vminame = matches[0].Groups[3].Value;
                vmoffset2 = int.Parse(matches[0].Groups[4].Value);
            }
            matches = Regex_IntraToFloat.Matches (item);
            if (matches.Count > 0) {
                vmname = matches[0].Groups[1].Value;
                vmoffset = int.Parse(matches[0].Groups[2].Value);
                vmtype = ValueModel.Types.FLOAT;
                vminame = matches[0].Groups[3].Value;
                vmoffset2 = int.Parse(matches[0].Groups[4].Value);
            }
            if (vmname != null)
            {
                // Names map as in the array case, with the register letter and its index appended
                // straight after the offset. So "DWord[10+VWord[2]]" becomes "D10V2" and
                // "CVDoubleWord[3+ZWord[1]]" becomes "CV203Z1".
                switch (vmname)
                {
                    case "XBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("X{0:d}{1:s}{2:d}", ValueConverter.IntToDex(vmoffset), vminame, vmoffset2), vmtype);
                    case "YBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("Y{0:d}{1:s}{2:d}", ValueConverter.IntToDex(vmoffset), vminame, vmoffset2), vmtype);
                    case "EXBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("X{0:d}{1:s}{2:d}", 1000 + ValueConverter.IntToDex(vmoffset), vminame, vmoffset2), vmtype);
                    case "EYBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("Y{0:d}{1:s}{2:d}", 1000 + ValueConverter.IntToDex(vmoffset), vminame, vmoffset2), vmtype);
                    case "MBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("M{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "SBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("S{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "CBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("C{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "TBit":
                        return new FuncBlockAnalyzeElement_Global(String.Format("T{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "DWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("D{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "VWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("V{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "ZWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("Z{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "AIWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AI{0:d}{1:s}{2:d}", vmoffset, vminame, vmoffset2), vmtype);
                    case "AOWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AO{0:d}{1:s}{2:d}", vmoffset,vminame,vmoffset2), vmtype);
                    case "TVWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("TV{0:d}{1:s}{2:d}", vmoffset,vminame,vmoffset2), vmtype);
                    case "CVWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("CV{0:d}{1:s}{2:d}", vmoffset,vminame,vmoffset2), vmtype);
                    case "CVDoubleWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("CV{0:d}{1:s}{2:d}", vmoffset + 200,vminame,vmoffset2), vmtype);
                    case "EAIWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AI{0:d}{1:s}{2:d}", 100 + vmoffset,vminame,vmoffset2), vmtype);
                    case "EAOWord":
                        return new FuncBlockAnalyzeElement_Global(String.Format("AO{0:d}{1:s}{2:d}", 100 + vmoffset,vminame,vmoffset2), vmtype);
                    // Unlike the array case, an unknown name here is not taken as a local
                    // variable; it falls through to null.
                    default:
                        break;
                }
            }

            return null;
        }
        /// <summary>
        /// Builds one C statement that assigns the value text of target to the local element
        /// source. Global and User elements return null before anything is written, and a null
        /// source throws on its Type. A local array with a cast becomes "*((T)(name+offset))", and
        /// without a cast "name[offset]". A scalar becomes "*((T)(&amp;name))" or just its name,
        /// where T is the NameOfTypes entry for ConvertType. For local buf at offset 3 with no cast
        /// and a target of base K with Text "K100", the result is "buf[3] = 100;".
        /// </summary>
        public static String ToAssign(FuncBlockAnalyzeElement source, ValueModel target)
        {
            StringBuilder builder = new StringBuilder();
            if (source.Type == FuncBlockAnalyzeElement.Types.Local)
            {
                FuncBlockAnalyzeElement_Local lsource = (FuncBlockAnalyzeElement_Local)source;
                if (lsource.IsArray)
                {
                    if (lsource.ConvertType != ValueModel.Types.NULL)
                    {
                        builder.Append(String.Format("*(({0:s})({1:s}+{2:d}))", ValueModel.NameOfTypes[(Int32)lsource.ConvertType], lsource.Name, lsource.Offset));
                    }
                    else
                    {
                        builder.Append(String.Format("{0:s}[{1:d}]", lsource.Name, lsource.Offset));
                    }
                }
                else
                {
                    if (lsource.ConvertType != ValueModel.Types.NULL)
                    {
                        builder.Append(String.Format("*(({0:s})(&{1:s}))", ValueModel.NameOfTypes[(Int32)lsource.ConvertType], lsource.Name));
                    }
                    else
                    {
                        builder.Append(lsource.Name);
                    }
                }
            }
            else
            {
                return null;
            }
            builder.Append(" = ");
            builder.Append(ToValue(target));
            builder.Append(";");
            return builder.ToString();
        }
        /// <summary>
        /// Renders a ValueModel as C text. K constants drop their first character, so "K100" gives
        /// "100". H constants replace it with "0x", so "H1F" gives "0x1F". Names of arrays and
        /// casts come from NameOfBases and NameOfTypes, indexed by the enum values.
        /// </summary>
        public static String ToValue(ValueModel vmodel)
        {
            switch (vmodel.Base)
            {
                case ValueModel.Bases.K:
                    return vmodel.Text.Substring(1);
                case ValueModel.Bases.H:
                    return String.Format("0x{0:s}", vmodel.Text.Substring(1));
                case ValueModel.Bases.X:
                case ValueModel.Bases.Y:
                case ValueModel.Bases.S:
                case ValueModel.Bases.M:
                case ValueModel.Bases.C:
                case ValueModel.Bases.T:
                    // With an index register set, the array index becomes the offset plus that
                    // register's Word entry. This is the shape Regex_Intra reads back when the
                    // register name is V or Z.
                    if (vmodel.Intra != ValueModel.Bases.NULL)
                    {
                        return String.Format("{0:s}Bit[{1:d}+{2:s}Word[{3:d}]]", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset, ValueModel.NameOfBases[(Int32)vmodel.Intra], vmodel.IntraOffset);
                    }
                    else
                    {
                        return String.Format("{0:s}Bit[{1:d}]", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset);
                    }
                case ValueModel.Bases.D:
                case ValueModel.Bases.CV:
                case ValueModel.Bases.TV:
                case ValueModel.Bases.AI:
                case ValueModel.Bases.AO:
                case ValueModel.Bases.V:
                case ValueModel.Bases.Z:
                    // CV offsets of 200 and above are read from the DoubleWord array at offset
                    // minus 200, the reverse of the +200 in AnalyzeElement; CV205 indexes element
                    // 5. There, DWORD indexes the array directly, and any other type reads through
                    // a pointer cast.
                    if (vmodel.Base == ValueModel.Bases.CV && vmodel.Offset >= 200)
                    {
                        if (vmodel.Type != ValueModel.Types.DWORD)
                        {
                            if (vmodel.Intra != ValueModel.Bases.NULL)
                            {
                                return String.Format("*(({4:s})({0:s}DoubleWord+{1:d}+{2:s}Word[{3:d}]))", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset - 200, ValueModel.NameOfBases[(Int32)vmodel.Intra], vmodel.IntraOffset, ValueModel.NameOfTypes[(Int32)vmodel.Type]);
                            }
                            else
                            {
                                return String.Format("*(({2:s})({0:s}DoubleWord+{1:d}))", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset - 200, ValueModel.NameOfTypes[(Int32)vmodel.Type]);
                            }
                        }
                        else
                        {
                            if (vmodel.Intra != ValueModel.Bases.NULL)
                            {
                                return String.Format("{0:s}DoubleWord[{1:d}+{2:s}Word[{3:d}]]", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset - 200, ValueModel.NameOfBases[(Int32)vmodel.Intra], vmodel.IntraOffset);
                            }
                            else
                            {
                                return String.Format("{0:s}DoubleWord[{1:d}]", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset - 200);
                            }
                        }
                    }
                    // For the other word bases, and CV below 200, WORD indexes the Word array
                    // directly. Any other type, NULL included, reads through a pointer cast to
                    // that type's name. For example, D10 typed FLOAT gives a cast of the D Word
                    // array plus 10.
                    if (vmodel.Type != ValueModel.Types.WORD)
                    {
                        if (vmodel.Intra != ValueModel.Bases.NULL)
                        {
                            return String.Format("*(({4:s})({0:s}Word+{1:d}+{2:s}Word[{3:d}]))", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset, ValueModel.NameOfBases[(Int32)vmodel.Intra], vmodel.IntraOffset, ValueModel.NameOfTypes[(Int32)vmodel.Type]);
                        }
                        else
                        {
                            return String.Format("*(({2:s})({0:s}Word+{1:d}))", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset, ValueModel.NameOfTypes[(Int32)vmodel.Type]);
                        }
                    }
                    else
                    {
                        if (vmodel.Intra != ValueModel.Bases.NULL)
                        {
                            return String.Format("{0:s}Word[{1:d}+{2:s}Word[{3:d}]]", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset, ValueModel.NameOfBases[(Int32)vmodel.Intra], vmodel.IntraOffset);
                        }
                        else
                        {
                            return String.Format("{0:s}Word[{1:d}]", ValueModel.NameOfBases[(Int32)vmodel.Base], vmodel.Offset);
                        }
                    }
                // Any base without a case, such as NULL, yields the literal "0".
                default:
                    return "0";
            }
        }

        /// <summary>
        /// Group 1 is everything before the first '=', and group 2 runs from there to a single
        /// final ';'. Group 2 may itself contain '=', so "a=b=c;" splits into "a" and "b=c".
        /// </summary>
        public static readonly Regex Regex_Assign = new Regex(@"^([^=]+)=([^;]+);$", RegexOptions.Compiled);
        /// <summary>
        /// Matches an identifier anywhere in a string; it is neither anchored nor compiled.
        /// </summary>
        public static readonly Regex Regex_Var = new Regex(@"[a-zA-Z_][0-9a-zA-Z_]*");

        /// <summary>
        /// This pattern is anchored at both ends, so the index register inside an indexed form
        /// (DWord[10+VWord[2]]) is not taken for a plain element. The cast patterns below are
        /// anchored only at the start.
        /// </summary>
        public static readonly Regex Regex_Array = new Regex(@"^([a-zA-Z_][0-9a-zA-Z_]*)\[([0-9]+)\]$", RegexOptions.Compiled);
        /// <summary>
        /// Group 1 is the base name and group 2 the decimal offset. Because each cast keyword is
        /// literal and follows the anchored "*((", at most one of these five can match a given
        /// string.
        /// </summary>
        public static readonly Regex Regex_ArrayToWord = new Regex(@"^\*\(\(WORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_ArrayToDoubleWord = new Regex(@"^\*\(\(DWORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_ArrayToUnsignedWord = new Regex(@"^\*\(\(UWORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_ArrayToUnsignedDoubleWord = new Regex(@"^\*\(\(UDWORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_ArrayToFloat = new Regex(@"^\*\(\(FLOAT\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\)\)", RegexOptions.Compiled);

        /// <summary>
        /// Groups are 1 base name, 2 offset, 3 register letter V or Z, and 4 register index. It is
        /// not anchored, so it can match inside a longer string.
        /// </summary>
        public static readonly Regex Regex_Intra = new Regex(@"([a-zA-Z_][0-9a-zA-Z_]*)\[([0-9]+)\+(V|Z)Word\[([0-9]+)\]\]", RegexOptions.Compiled);
        /// <summary>
        /// The cast forms put the register inside the pointer sum, as in
        /// "*((DWORD)(DWord+10+ZWord[1]))". Their groups are numbered as in Regex_Intra.
        /// </summary>
        public static readonly Regex Regex_IntraToWord = new Regex(@"^\*\(\(WORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\+(V|Z)Word\[([0-9]+)\]\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_IntraToDoubleWord = new Regex(@"^\*\(\(DWORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\+(V|Z)Word\[([0-9]+)\]\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_IntraToUnsignedWord = new Regex(@"^\*\(\(UWORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\+(V|Z)Word\[([0-9]+)\]\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_IntraToUnsignedDoubleWord = new Regex(@"^\*\(\(UDWORD\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\+(V|Z)Word\[([0-9]+)\]\)\)", RegexOptions.Compiled);
        public static readonly Regex Regex_IntraToFloat = new Regex(@"^\*\(\(FLOAT\)\(([a-zA-Z_][0-9a-zA-Z_]*)\+([0-9]+)\+(V|Z)Word\[([0-9]+)\]\)\)", RegexOptions.Compiled);


    }

    /// <summary>
    /// Base for the result of analysing one statement. Type lets callers check the kind before
    /// casting, for example to FuncBlockAnalyzeReport_Assign.
    /// </summary>
    public abstract class FuncBlockAnalyzeReport
    {
        public enum Types
        {
            Null = 0,
            Assign = 1,
        }
        public abstract Types Type { get; }
    }
    /// <summary>
    /// Base for one analysed operand. The Local, Global and User subclasses report their kind
    /// through Type.
    /// </summary>
    public abstract class FuncBlockAnalyzeElement
    {
        public enum Types
        {
            Null = 0,
            Local = 1,
            Global = 2,
            User = 3,
        }
        public abstract Types Type { get; }
    }
    /// <summary>
    /// Holds the two analysed elements of an assignment unchanged; either may be null when
    /// AnalyzeElement found no form.
    /// </summary>
    public class FuncBlockAnalyzeReport_Assign : FuncBlockAnalyzeReport
    {
        private FuncBlockAnalyzeElement source;
        private FuncBlockAnalyzeElement target;
        public FuncBlockAnalyzeReport_Assign(FuncBlockAnalyzeElement _source, FuncBlockAnalyzeElement _target)
        {
            source = _source;
            target = _target;
        }
        public override Types Type
        {
            get { return Types.Assign; }
        }
        public FuncBlockAnalyzeElement Source
        {
            get { return source; }
        }
        public FuncBlockAnalyzeElement Target
        {
            get { return target; }
        }
    }
    /// <summary>
    /// A function-block variable. Offset stays -1 and ConvertType NULL unless given. The only
    /// creation in AnalyzeElement passes IsArray true and the parsed offset.
    /// </summary>
    public class FuncBlockAnalyzeElement_Local : FuncBlockAnalyzeElement
    {
        private String name;
        private bool isarray;
        private int offset;
        private ValueModel.Types converttype;

        public FuncBlockAnalyzeElement_Local(String _name, bool _isarray = false, int _offset = -1, ValueModel.Types _type = ValueModel.Types.NULL)
        {
            name = _name;
            isarray = _isarray;
            offset = _offset;
            converttype = _type;
        }
        public override Types Type
        {
            get { return Types.Local; }
        }
        public String Name
        {
            get { return name; }
        }
        public bool IsArray
        {
            get { return isarray; }
        }
        public int Offset
        {
            get { return offset; }
        }
        public ValueModel.Types ConvertType
        {
            get { return converttype; }
        }
    }
    /// <summary>
    /// A PLC element in text form, such as "D10", "K5", "H1F" or "D10V2". Its ConvertType comes
    /// from the statement's cast or from the literal check that matched.
    /// </summary>
    public class FuncBlockAnalyzeElement_Global : FuncBlockAnalyzeElement
    {
        private String name;
        private ValueModel.Types converttype;

        public FuncBlockAnalyzeElement_Global(String _name, ValueModel.Types _type = ValueModel.Types.NULL)
        {
            name = _name;
            converttype = _type;
        }
        public override Types Type
        {
            get { return Types.Global; }
        }
        public String Name
        {
            get { return name; }
        }
        public ValueModel.Types ConvertType
        {
            get { return converttype; }
        }
    }
    /// <summary>
    /// Carries no data; only its Type tag tells it apart from the other elements.
    /// </summary>
    public class FuncBlockAnalyzeElement_User : FuncBlockAnalyzeElement
    {
        public FuncBlockAnalyzeElement_User() 
        {
        }
        public override Types Type
        {
            get { return Types.User; }
        }
    }
}
