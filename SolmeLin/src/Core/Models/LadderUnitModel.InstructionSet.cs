/*
 * Builds the static instruction-set tables of LadderUnitModel once, from a compact text table
 * whose rows give a mnemonic, a shape letter, space-separated operands written as kind letter,
 * colon and operand name, and a description. The static constructor walks the rows in Types order.
 * It turns each operand into a ValueFormat, taking the data type, read/write flags and patterns
 * from the kinds map and the display names from operandnames, and stores a LadderUnitFormat at the
 * type's index in Formats. It also fills TypeOfNames so that both the row's mnemonic and the enum
 * name resolve to the type. A row is tied to its type by position, not by mnemonic, so the table
 * and the enum must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The instruction set: the unit types and, for each, its mnemonic, drawing shape and operand
    /// formats.
    /// </summary>
    public partial class LadderUnitModel
    {
        /// <summary>
        /// The numbers index Formats and are saved; from OUT to ALTP and from WTOD to MODD they
        /// follow PLCOriginInst.Types member for member.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// Table rows 0 to 5 are the contacts LD to LDF, each loading one readable bit (kind
            /// b). MEP, MEF and INV at rows 6 to 8 have no operands and draw as Special.
            /// </summary>
            LD, LDI, LDIM, LDIIM, LDP, LDF, MEP, MEF, INV,
            /// <summary>
            /// OUT to ALTP write a bit with kind o. RST and RSTIM use kind r instead, which also
            /// admits S, T and C registers. SET, SETIM, RST and RSTIM take a word constant n as
            /// their second operand.
            /// </summary>
            OUT, OUTIM, SET, SETIM, RST, RSTIM, ALT, ALTP,
            /// <summary>
            /// The rows for these types use symbolic mnemonics (LDW= for LDWEQ, LDW&lt;&gt; for
            /// LDWNE, LDW&lt;= for LDWLE and so on), so TypeOfNames holds both spellings for each
            /// of them. Both operands are readable words.
            /// </summary>
            LDWEQ, LDWNE, LDWLE, LDWGE, LDWL, LDWG,
            /// <summary>
            /// Same order of comparisons as the word group above, with double-word operands (kind
            /// d) and mnemonics LDD=, LDD&lt;&gt; and so on.
            /// </summary>
            LDDEQ, LDDNE, LDDLE, LDDGE, LDDL, LDDG,
            /// <summary>
            /// LDFEQ's mnemonic LDF= and the falling-edge contact LDF differ only by the symbol, so
            /// they are separate TypeOfNames keys. These compare floats (kind f).
            /// </summary>
            LDFEQ, LDFNE, LDFLE, LDFGE, LDFL, LDFG,
            /// <summary>
            /// Conversion rows take one source and one destination. Kinds differ per row: ROUND and
            /// TRUNC read a float and write a double word, and DTOF reads a double word and writes
            /// a float.
            /// </summary>
            WTOD, DTOW, DTOF, BIN, BCD, ROUND, TRUNC,
            INVW, INVD, ANDW, ANDD, ORW, ORD, XORW, XORD, MOVD, MOV, MOVF, MVBLK, MVDBLK,
            ADDF, SUBF, MULF, DIVF, SQRT, SIN, COS, TAN, LN, EXP, ADD, ADDD,
            SUB, SUBD, MUL, MULW, MULD, DIV, DIVW, DIVD, INC, INCD, DEC, DECD,
            /// <summary>
            /// Timers use kind t, which accepts only TV registers. Counters use kind c, which
            /// accepts only CV registers. The preset K is a readable word. WDT has no operands.
            /// </summary>
            TON, TOF, TONR, WDT, CTU, CTD, CTUD,
            /// <summary>
            /// LBL, STL, STLE, FOR and NEXT are also in LabelTypes. JMP and LBL take a word
            /// constant P. CALL and CALLM take a routine name of kind N, typed as STRING.
            /// </summary>
            FOR, NEXT, JMP, LBL, CALL, CALLM, STL, STLE, ST,
            SHL, SHLD, SHR, SHRD, ROL, ROLD, ROR, RORD, SHLB, SHRB,
            ATCH, DTCH, EI, DI, TRD, TWR, MBUS, SEND, REV,
            /// <summary>
            /// Several of these rows use a mnemonic without the leading D: DPLSF is PLSF, DPWM is
            /// PWM, DPLSY is PLSY, DPLSRD is PLSR, DPLSA is PLSA and DZRND is ZRN. TypeOfNames maps
            /// both forms, so either spelling resolves to the same type.
            /// </summary>
            DPLSF, DPWM, DPLSY, DPLSRD, EPLSR, DPLSA, PLSNEXT, PLSSTOP, DZRND, PTO,
            /// <summary>
            /// DDRVI and DDRVA appear in the table as DRVI and DRVA. TBL keeps its own name.
            /// </summary>
            DDRVI, DDRVA, TBL,
            /// <summary>
            /// The interpolation rows have an empty operand field, so their Formats entries hold an
            /// empty operand list.
            /// </summary>
            POLYLINEF, POLYLINEI, LINEF, LINEI, ARCF, ARCI,
            BLOCK, HMIBLOCK,
            PAUSE, ZRNR,
            /// <summary>
            /// HCNT and EHCNT take their counter with kind C, which matches only CV2 followed by
            /// exactly two digits. The zone compares ZCP, ZCPD and ZCPF read the low limit first,
            /// then the high limit, then the value.
            /// </summary>
            JOG, FOLLOW, HCNT, EHCNT, CAM, LOG, POW, FACT, CMP, CMPD, CMPF, ZCP, ZCPD, ZCPF,
            NEG, NEGD, XCH, XCHD, XCHF,
            SMOV, FMOV, FMOVD, PID,
            /// <summary>
            /// HSCS and EHSCS also use kind C. TCMP and TZCP read real-time constants (kind R),
            /// WKCMP and WKZCP week-time constants (kind E), and CKCMP and CKZCP clock-time
            /// constants (kind L).
            /// </summary>
            HSCS, TRDS, TWRS, TSEC, RSEC, TCMP, TZCP, WKCMP, WKZCP, CKCMP, CKZCP,
            HMIPLINE, ECAM,
            /// <summary>
            /// PLS and PLF draw as Output coils with a written bit, while their neighbours on this
            /// line draw as rectangles. MC and MCR take a word constant n.
            /// </summary>
            ABS, ABSD, ABSF, BREAK, RET, IST, PLS, PLF, MC, MCR, WTOF, FTOW, DECO,
            ENCO, GRY, GRYD, GBIN, GBIND, SFRD, SFWR, SFRDD, SFWRD, SFRDF, SFWRF,
            SER, SERD, SERF, SUM, SUMD, SUMF, MIN, MIND, MINF, MAX, MAXD, MAXF,
            AVE, AVED, AVEF,
            SUMB, RCL, RCLD, RCR, RCRD, SHLBLK, SHRBLK, CKADD, CKSUB, CKSEC, HOUR,
            SQR, NEGF, BCDD, BIND, LIMIT, LIMITD, LIMITF, BAND, BANDD, BANDF,
            ZONE, ZONED, ZONEF, SCL, SCLD, SCLF, SCL2, SCL2D, SCL2F, ISTNEXT,
            CAMA, CAMR, TKY, TKYD, HKY, HKYD, REF,
            BKADD, BKSUB, DBKADD, DBKSUB, BKE, BKNE, BKGE, BKLE, BKG, BKL,
            DBKE, DBKNE, DBKGE, DBKLE, DBKG, DBKL,
            /// <summary>
            /// SORT2 and DSORT2 list operand name m twice (k:m and w:m). Each occurrence still
            /// becomes its own ValueFormat, at positions 1 and 4.
            /// </summary>
            ANS, ANR, ZPUSH, ZPOP, WTOB, BTOW, UNI, DIS, SWAP, SORT2, DSORT2,
            ASIN, ACOS, ATAN, RAD, DEG,
            STR, STRD, VAL, VALD, STRADD, STRLEN, LEFT, RIGHT, MIDR, MIDW, INSTR,
            STRMOV, TTMR, STMR, RAMP, RAMPR, DUTY, CRC16, CRC8, ASCI16, ASCI8,
            /// <summary>
            /// EXPR, EXPRD and EXPRF read their expression with kind e, which accepts any non-empty
            /// text, and write a word, double word or float. EXPRB takes only the expression and
            /// draws as an Input contact.
            /// </summary>
            HEX16, HEX8, PRUN, PRUND, SRND, RND, EXPR, EXPRD, EXPRF, EXPRB,
            /// <summary>
            /// Every type on this line draws as an Input contact. WON, WOF, WUE and WDE read a word
            /// and a bit number n given as a word constant.
            /// </summary>
            LDPB, LDFB, WON, WOF, WUE, WDE,
            LDCALL, LDCALLM,
            PWMS,
            /// <summary>
            /// EPID writes through kind O, which accepts Y in octal and M or D in decimal, each
            /// with the optional index suffix.
            /// </summary>
            EPID,
            S_I, S_DI, S_R,
            I_S, DI_S, R_S,
            EDRVI,
            EDRVA,
            DESTIP,
            MBUSTCP,
            /// <summary>
            /// TECAM_DATASET keeps its underscore in both the mnemonic and the enum name, so its
            /// two TypeOfNames keys are the same string.
            /// </summary>
            TECAM_DATASET, TECAM,
            SPD,
            DVIT,
            EHSCS,
            MOD, MODD,
            /// <summary>
            /// A draws as an Output and A2 as an Input. Neither has operands.
            /// </summary>
            A, A2,
            /// <summary>
            /// HLINE and VLINE are the only rows with shape letter H and so the only ones that
            /// become Shapes.HLine. The other four types on this line are Special with no operands.
            /// </summary>
            HLINE, VLINE, LINEEXTEND, LINEEXTENDTARGET, UNITCOMMENT, LINECOMMENT,
            /// <summary>
            /// NULL must stay the last member. The static constructor sizes Formats as NULL + 1 and
            /// reads exactly that many table rows, so a new type goes before NULL with its row at
            /// the matching position.
            /// </summary>
            NULL
        }

        /// <summary>
        /// The static constructor maps the table letters I, O, R and H to Input, Output, OutputRect
        /// and HLine, and any other letter, such as S, to Special. No letter produces OutputEllip.
        /// </summary>
        public enum Shapes
        {
            Input, Output, OutputRect, OutputEllip, HLine, Special
        }

        /// <summary>
        /// Outlines has NULL as its only member, and every LadderUnitFormat built by the static
        /// constructor is given it.
        /// </summary>
        public enum Outlines
        {
            NULL
        }

        /// <summary>
        /// One entry per Types value, indexed by its number.
        /// </summary>
        public static readonly LadderUnitFormat[] Formats;

        /// <summary>
        /// Mnemonic (and enum name) to type.
        /// </summary>
        public static readonly Dictionary<string, Types> TypeOfNames;

        /// <summary>
        /// Instructions that stand on their own line in an instruction list, with no logic before
        /// them.
        /// </summary>
        public static readonly HashSet<Types> LabelTypes = new HashSet<Types>
        {
            Types.LBL, Types.STL, Types.STLE, Types.FOR, Types.NEXT
        };

        #region Operand kinds

        /// <summary>
        /// Optional suffix of V or Z followed by digits, in a non-capturing group placed just
        /// before each pattern's end anchor. For example, it lets D100V3 match outregex.
        /// </summary>
        private const string Idx = @"(?:[VZ]\d+)?";
        /// <summary>
        /// Y numbers use octal digits only: Y17 and Y17Z1 match, but Y18 fails because the 8 can
        /// start neither the digits nor the suffix. The second argument lists the letter prefixes
        /// the pattern starts with.
        /// </summary>
        private static readonly ValueRegex yregex = new ValueRegex("^Y[0-7]+" + Idx + "$", new[] { "Y" });
        /// <summary>
        /// Used by kind r. Y must be octal, while M, S, T and C take decimal digits, so C5V1 and
        /// M100 match.
        /// </summary>
        private static readonly ValueRegex resetregex = new ValueRegex("^(?:Y[0-7]+|[MSTC]\\d+)" + Idx + "$", new[] { "Y", "M", "S", "T", "C" });
        /// <summary>
        /// Used by timer operands (kind t). Examples: TV12 and TV3Z0 match, but T12 does not.
        /// </summary>
        private static readonly ValueRegex tvregex = new ValueRegex("^TV\\d+" + Idx + "$", new[] { "TV" });
        private static readonly ValueRegex cvregex = new ValueRegex("^CV\\d+" + Idx + "$", new[] { "CV" });
        /// <summary>
        /// Exactly CV2 plus two digits (CV200 to CV299) with no index suffix, so CV2000 and CV200V1
        /// both fail. Kind C also types these operands as DWORD, unlike kind c.
        /// </summary>
        private static readonly ValueRegex cvdregex = new ValueRegex("^CV2\\d\\d$", new[] { "CV" });
        /// <summary>
        /// Used by kind O. Y in octal, or M or D in decimal, each with the optional index suffix.
        /// </summary>
        private static readonly ValueRegex outregex = new ValueRegex("^(?:Y[0-7]+|[MD]\\d+)" + Idx + "$", new[] { "Y", "M", "D" });
        /// <summary>
        /// The + demands at least one character, so an empty expression fails. The prefix array is
        /// empty because expressions have no register letter.
        /// </summary>
        private static readonly ValueRegex exprregex = new ValueRegex("^.+$", new string[0]);

        /// <summary>
        /// One operand kind. The static constructor copies its type and flags into every
        /// ValueFormat of that kind and hands over the same Regexs array. Since ValueRegex fields
        /// are passed as Regex, ValueRegex derives from Regex.
        /// </summary>
        private class Kind
        {
            public ValueModel.Types Type;
            /// <summary>
            /// Every entry in kinds is readable. The entries with CanWrite set are o, W, D, F, y,
            /// Y, s, m, r, t, c, C, O and a, which are the kinds used for destinations.
            /// </summary>
            public bool CanRead, CanWrite;
            public Regex[] Regexs;
            /// <summary>
            /// The params array lets each kinds entry list as many patterns as it needs, from one
            /// (for example F) up to six (w).
            /// </summary>
            public Kind(ValueModel.Types _type, bool _canread, bool _canwrite, params Regex[] _regexs)
            {
                Type = _type; CanRead = _canread; CanWrite = _canwrite; Regexs = _regexs;
            }
        }

        /// <summary>
        /// b/o read/written bit, w/W word, d/D double word, f/F float, k/K word/double-word
        /// constant, x input (X/M), y output (Y/M), Y pulse output, s state, m M bit, r reset
        /// target, t timer, c counter, C 32-bit counter, O EPID output, N routine name, e
        /// expression, R/E/L/A real/week/clock time and calendar constants, a D register.
        /// </summary>
        private static readonly Dictionary<char, Kind> kinds = new Dictionary<char, Kind>
        {
            { 'b', new Kind(ValueModel.Types.BOOL, true, false, ValueModel.VerifyBitRegex1, ValueModel.WordBitRegex) },
            { 'o', new Kind(ValueModel.Types.BOOL, true, true, ValueModel.VerifyBitRegex2, ValueModel.WordBitRegex) },
            { 'w', new Kind(ValueModel.Types.WORD, true, false, ValueModel.VerifyWordRegex1, ValueModel.VerifyWordRegex7, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex, ValueModel.BitWordRegex) },
            { 'W', new Kind(ValueModel.Types.WORD, true, true, ValueModel.VerifyWordRegex2, ValueModel.VerifyWordRegex7, ValueModel.BitWordWriteRegex) },
            { 'd', new Kind(ValueModel.Types.DWORD, true, false, ValueModel.VerifyDoubleWordRegex1, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex, ValueModel.BitDoubleWordRegex) },
            { 'D', new Kind(ValueModel.Types.DWORD, true, true, ValueModel.VerifyDoubleWordRegex1, ValueModel.BitDoubleWordWriteRegex) },
            { 'f', new Kind(ValueModel.Types.FLOAT, true, false, ValueModel.VerifyFloatRegex1, ValueModel.VerifyFloatKValueRegex, ValueModel.QuickFloatKValueRegex) },
            { 'F', new Kind(ValueModel.Types.FLOAT, true, true, ValueModel.VerifyFloatRegex) },
            { 'k', new Kind(ValueModel.Types.WORD, true, false, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex) },
            { 'K', new Kind(ValueModel.Types.DWORD, true, false, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex) },
            { 'x', new Kind(ValueModel.Types.BOOL, true, false, ValueModel.VerifyBitRegex5) },
            { 'y', new Kind(ValueModel.Types.BOOL, true, true, ValueModel.VerifyBitRegex7) },
            { 'Y', new Kind(ValueModel.Types.BOOL, true, true, yregex) },
            { 's', new Kind(ValueModel.Types.BOOL, true, true, ValueModel.VerifyBitRegex6) },
            { 'm', new Kind(ValueModel.Types.BOOL, true, true, ValueModel.VerifyBitRegex9) },
            { 'r', new Kind(ValueModel.Types.BOOL, true, true, resetregex) },
            { 't', new Kind(ValueModel.Types.WORD, true, true, tvregex) },
            { 'c', new Kind(ValueModel.Types.WORD, true, true, cvregex) },
            { 'C', new Kind(ValueModel.Types.DWORD, true, true, cvdregex) },
            { 'O', new Kind(ValueModel.Types.WORD, true, true, outregex) },
            { 'a', new Kind(ValueModel.Types.WORD, true, true, ValueModel.VerifyWordRegex3) },
            { 'N', new Kind(ValueModel.Types.STRING, true, false, ValueModel.AnyNameRegex) },
            { 'e', new Kind(ValueModel.Types.STRING, true, false, exprregex) },
            { 'R', new Kind(ValueModel.Types.REALTIME, true, false, ValueModel.RealTimeRegex) },
            { 'E', new Kind(ValueModel.Types.WEEKTIME, true, false, ValueModel.WeekTimeRegex) },
            { 'L', new Kind(ValueModel.Types.CLOCKTIME, true, false, ValueModel.ClockTimeRegex) },
            { 'A', new Kind(ValueModel.Types.CALENDAR, true, false, ValueModel.CalendarRegex) },
        };

        /// <summary>
        /// Keyed by the short operand name written after the colon in the table. The two strings
        /// are passed as the last two ValueFormat constructor arguments. Names missing here fall
        /// back to the short name in the static constructor.
        /// </summary>
        private static readonly Dictionary<string, string[]> operandnames = new Dictionary<string, string[]>
        {
            { "S", new[] { "源", "Source" } }, { "S1", new[] { "源1", "Source 1" } }, { "S2", new[] { "源2", "Source 2" } },
            { "S3", new[] { "源3", "Source 3" } }, { "D", new[] { "目标", "Destination" } }, { "D1", new[] { "目标1", "Destination 1" } },
            { "D2", new[] { "目标2", "Destination 2" } }, { "n", new[] { "数量", "Number" } }, { "m", new[] { "参数", "Parameter" } },
            { "B", new[] { "位", "Bit" } }, { "T", new[] { "定时器", "Timer" } }, { "C", new[] { "计数器", "Counter" } },
            { "K", new[] { "设定值", "Preset" } }, { "P", new[] { "指针", "Pointer" } }, { "F", new[] { "程序", "Routine" } },
            { "E", new[] { "表达式", "Expression" } }, { "Y", new[] { "脉冲输出", "Pulse output" } }, { "DIR", new[] { "方向", "Direction" } },
            { "V", new[] { "频率", "Frequency" } }, { "L", new[] { "下限", "Low limit" } }, { "H", new[] { "上限", "High limit" } },
        };

        #endregion

        #region Instruction table

        /// <summary>
        /// name | shape | operands (kind:name ...) | description. An empty name is the enum name.
        /// </summary>
        private static readonly string[] table =
        {
            "LD|I|b:B|Load contact", "LDI|I|b:B|Load inverse contact", "LDIM|I|b:B|Load contact, immediate",
            "LDIIM|I|b:B|Load inverse contact, immediate", "LDP|I|b:B|Load on rising edge", "LDF|I|b:B|Load on falling edge",
            "MEP|S||Pulse on rising edge of the result", "MEF|S||Pulse on falling edge of the result", "INV|S||Invert the result",
            "OUT|O|o:B|Output coil", "OUTIM|O|o:B|Output coil, immediate", "SET|O|o:B k:n|Set bits", "SETIM|O|o:B k:n|Set bits, immediate",
            "RST|O|r:B k:n|Reset bits", "RSTIM|O|r:B k:n|Reset bits, immediate", "ALT|O|o:B|Alternate bit", "ALTP|O|o:B|Alternate bit on rising edge",
            "LDW=|I|w:S1 w:S2|Word equal", "LDW<>|I|w:S1 w:S2|Word not equal", "LDW<=|I|w:S1 w:S2|Word less or equal",
            "LDW>=|I|w:S1 w:S2|Word greater or equal", "LDW<|I|w:S1 w:S2|Word less", "LDW>|I|w:S1 w:S2|Word greater",
            "LDD=|I|d:S1 d:S2|Double word equal", "LDD<>|I|d:S1 d:S2|Double word not equal", "LDD<=|I|d:S1 d:S2|Double word less or equal",
            "LDD>=|I|d:S1 d:S2|Double word greater or equal", "LDD<|I|d:S1 d:S2|Double word less", "LDD>|I|d:S1 d:S2|Double word greater",
            "LDF=|I|f:S1 f:S2|Float equal", "LDF<>|I|f:S1 f:S2|Float not equal", "LDF<=|I|f:S1 f:S2|Float less or equal",
            "LDF>=|I|f:S1 f:S2|Float greater or equal", "LDF<|I|f:S1 f:S2|Float less", "LDF>|I|f:S1 f:S2|Float greater",
            "WTOD|R|w:S D:D|Word to double word", "DTOW|R|d:S W:D|Double word to word", "DTOF|R|d:S F:D|Double word to float",
            "BIN|R|w:S W:D|BCD to binary", "BCD|R|w:S W:D|Binary to BCD", "ROUND|R|f:S D:D|Round float", "TRUNC|R|f:S D:D|Truncate float",
            "INVW|R|w:S W:D|Invert word", "INVD|R|d:S D:D|Invert double word", "ANDW|R|w:S1 w:S2 W:D|Word AND", "ANDD|R|d:S1 d:S2 D:D|Double word AND",
            "ORW|R|w:S1 w:S2 W:D|Word OR", "ORD|R|d:S1 d:S2 D:D|Double word OR", "XORW|R|w:S1 w:S2 W:D|Word XOR", "XORD|R|d:S1 d:S2 D:D|Double word XOR",
            "MOVD|R|d:S D:D|Move double word", "MOV|R|w:S W:D|Move word", "MOVF|R|f:S F:D|Move float",
            "MVBLK|R|w:S W:D w:n|Move word block", "MVDBLK|R|d:S D:D w:n|Move double word block",
            "ADDF|R|f:S1 f:S2 F:D|Float add", "SUBF|R|f:S1 f:S2 F:D|Float subtract", "MULF|R|f:S1 f:S2 F:D|Float multiply", "DIVF|R|f:S1 f:S2 F:D|Float divide",
            "SQRT|R|f:S F:D|Square root", "SIN|R|f:S F:D|Sine", "COS|R|f:S F:D|Cosine", "TAN|R|f:S F:D|Tangent", "LN|R|f:S F:D|Natural logarithm",
            "EXP|R|f:S F:D|Exponential", "ADD|R|w:S1 w:S2 W:D|Word add", "ADDD|R|d:S1 d:S2 D:D|Double word add",
            "SUB|R|w:S1 w:S2 W:D|Word subtract", "SUBD|R|d:S1 d:S2 D:D|Double word subtract", "MUL|R|w:S1 w:S2 D:D|Word multiply to double word",
            "MULW|R|w:S1 w:S2 W:D|Word multiply", "MULD|R|d:S1 d:S2 D:D|Double word multiply", "DIV|R|w:S1 w:S2 D:D|Word divide with remainder",
            "DIVW|R|w:S1 w:S2 W:D|Word divide", "DIVD|R|d:S1 d:S2 D:D|Double word divide", "INC|R|w:S W:D|Increment word",
            "INCD|R|d:S D:D|Increment double word", "DEC|R|w:S W:D|Decrement word", "DECD|R|d:S D:D|Decrement double word",
            "TON|R|t:T w:K|On-delay timer", "TOF|R|t:T w:K|Off-delay timer", "TONR|R|t:T w:K|Retentive on-delay timer", "WDT|R||Watchdog reset",
            "CTU|R|c:C w:K|Count up", "CTD|R|c:C w:K|Count down", "CTUD|R|c:C w:K|Count up and down",
            "FOR|R|w:n|Loop start", "NEXT|R||Loop end", "JMP|R|k:P|Jump to label", "LBL|R|k:P|Label", "CALL|R|N:F|Call routine",
            "CALLM|R|N:F|Call function", "STL|R|s:S|Step start", "STLE|R||Step end", "ST|R|s:S|Step transfer",
            "SHL|R|w:S w:n W:D|Shift word left", "SHLD|R|d:S w:n D:D|Shift double word left", "SHR|R|w:S w:n W:D|Shift word right",
            "SHRD|R|d:S w:n D:D|Shift double word right", "ROL|R|w:S w:n W:D|Rotate word left", "ROLD|R|d:S w:n D:D|Rotate double word left",
            "ROR|R|w:S w:n W:D|Rotate word right", "RORD|R|d:S w:n D:D|Rotate double word right",
            "SHLB|R|b:S o:D w:n w:m|Shift bits left", "SHRB|R|b:S o:D w:n w:m|Shift bits right",
            "ATCH|R|N:F k:P|Attach interrupt routine", "DTCH|R|k:P|Detach interrupt", "EI|R||Enable interrupts", "DI|R||Disable interrupts",
            "TRD|R|W:D|Read real-time clock", "TWR|R|w:S|Write real-time clock", "MBUS|R|w:S1 w:S2 W:D1 W:D2|Modbus master",
            "SEND|R|w:S1 w:S2 w:n|Send data", "REV|R|w:S W:D w:n|Receive data",
            "PLSF|R|d:V Y:Y|Pulse frequency output", "PWM|R|w:S1 w:S2 Y:Y|Pulse width modulation", "PLSY|R|d:V d:n Y:Y|Pulse output",
            "PLSR|R|a:S w:V Y:Y Y:DIR|Segmented pulse output", "EPLSR|R|a:S Y:Y Y:DIR|Segmented pulse output, extended",
            "PLSA|R|d:V d:n Y:Y Y:DIR|Pulse output with acceleration", "PLSNEXT|R|Y:Y|Next pulse segment", "PLSSTOP|R|Y:Y w:S1 w:S2|Stop pulse output",
            "ZRN|R|d:S1 d:S2 x:S3 x:B w:m Y:Y Y:DIR|Return to origin", "PTO|R|a:S Y:Y Y:DIR|Pulse train output",
            "DRVI|R|d:n d:V w:S1 w:S2 Y:Y Y:DIR|Relative positioning", "DRVA|R|d:n d:V w:S1 w:S2 Y:Y Y:DIR|Absolute positioning", "TBL|R|a:S Y:Y Y:DIR|Table positioning",
            "POLYLINEF|R||Polyline interpolation (mm)", "POLYLINEI|R||Polyline interpolation (pulses)", "LINEF|R||Line interpolation (mm)",
            "LINEI|R||Line interpolation (pulses)", "ARCF|R||Arc interpolation (mm)", "ARCI|R||Arc interpolation (pulses)",
            "BLOCK|R|w:S W:D|Motion block", "HMIBLOCK|R|w:S|Motion block from the panel", "PAUSE|R|w:S|Pause motion",
            "ZRNR|R|d:S1 d:S2 d:S3 w:m Y:Y Y:DIR|Return to origin with signals",
            "JOG|R|d:S1 d:S2 Y:Y Y:DIR|Jog", "FOLLOW|R|a:S Y:Y Y:DIR|Follow axis", "HCNT|R|C:C d:K|High-speed counter",
            "EHCNT|R|C:C d:K w:S1 w:S2|High-speed counter, extended", "CAM|R|a:S|Cam", "LOG|R|f:S F:D|Logarithm", "POW|R|f:S1 f:S2 F:D|Power",
            "FACT|R|w:S W:D|Factorial", "CMP|R|w:S1 w:S2 o:D|Word compare", "CMPD|R|d:S1 d:S2 o:D|Double word compare", "CMPF|R|f:S1 f:S2 o:D|Float compare",
            "ZCP|R|w:L w:H w:S o:D|Word zone compare", "ZCPD|R|d:L d:H d:S o:D|Double word zone compare", "ZCPF|R|f:L f:H f:S o:D|Float zone compare",
            "NEG|R|w:S W:D|Negate word", "NEGD|R|d:S D:D|Negate double word", "XCH|R|W:D1 W:D2|Exchange words",
            "XCHD|R|D:D1 D:D2|Exchange double words", "XCHF|R|F:D1 F:D2|Exchange floats",
            "SMOV|R|w:S W:D w:m|Shift move", "FMOV|R|w:S w:n W:D|Fill words", "FMOVD|R|d:S w:n D:D|Fill double words", "PID|R|w:S1 w:S2 w:S3 W:D|PID control",
            "HSCS|R|C:C d:K k:P|High-speed counter compare", "TRDS|R|W:D|Read clock with seconds", "TWRS|R|w:S|Write clock with seconds",
            "TSEC|R|w:S W:D|Time to seconds", "RSEC|R|w:S W:D|Seconds to time", "TCMP|R|R:S o:D|Compare real time", "TZCP|R|R:L R:H o:D|Real time zone compare",
            "WKCMP|R|E:S o:D|Compare week time", "WKZCP|R|E:L E:H o:D|Week time zone compare", "CKCMP|R|L:S o:D|Compare clock time",
            "CKZCP|R|L:L L:H o:D|Clock time zone compare", "HMIPLINE|R||Polyline from the panel", "ECAM|R|Y:Y Y:DIR|Electronic cam",
            "ABS|R|w:S W:D|Absolute word", "ABSD|R|d:S D:D|Absolute double word", "ABSF|R|f:S F:D|Absolute float", "BREAK|R||Leave loop",
            "RET|R||Return from routine", "IST|R|x:S s:D1 s:D2|Initial state", "PLS|O|o:B|Pulse on rising edge", "PLF|O|o:B|Pulse on falling edge",
            "MC|R|k:n o:B|Master control", "MCR|R|k:n|Master control reset", "WTOF|R|w:S F:D|Word to float", "FTOW|R|f:S W:D|Float to word",
            "DECO|R|w:S W:D w:n|Decode", "ENCO|R|w:S W:D w:n|Encode", "GRY|R|w:S W:D|Binary to Gray code", "GRYD|R|d:S D:D|Binary to Gray code, double word",
            "GBIN|R|w:S W:D|Gray code to binary", "GBIND|R|d:S D:D|Gray code to binary, double word",
            "SFRD|R|w:S W:D w:n|Shift register read", "SFWR|R|w:S W:D w:n|Shift register write", "SFRDD|R|d:S D:D w:n|Shift register read, double word",
            "SFWRD|R|d:S D:D w:n|Shift register write, double word", "SFRDF|R|f:S F:D w:n|Shift register read, float", "SFWRF|R|f:S F:D w:n|Shift register write, float",
            "SER|R|w:S1 w:S2 W:D w:n|Search words", "SERD|R|d:S1 d:S2 D:D w:n|Search double words", "SERF|R|f:S1 f:S2 F:D w:n|Search floats",
            "SUM|R|w:S w:n W:D|Sum of words", "SUMD|R|d:S w:n D:D|Sum of double words", "SUMF|R|f:S w:n F:D|Sum of floats",
            "MIN|R|w:S w:n W:D|Minimum of words", "MIND|R|d:S w:n D:D|Minimum of double words", "MINF|R|f:S w:n F:D|Minimum of floats",
            "MAX|R|w:S w:n W:D|Maximum of words", "MAXD|R|d:S w:n D:D|Maximum of double words", "MAXF|R|f:S w:n F:D|Maximum of floats",
            "AVE|R|w:S w:n W:D|Average of words", "AVED|R|d:S w:n D:D|Average of double words", "AVEF|R|f:S w:n F:D|Average of floats",
            "SUMB|R|w:S W:D|Count ON bits", "RCL|R|w:S w:n W:D|Rotate word left with carry", "RCLD|R|d:S w:n D:D|Rotate double word left with carry",
            "RCR|R|w:S w:n W:D|Rotate word right with carry", "RCRD|R|d:S w:n D:D|Rotate double word right with carry",
            "SHLBLK|R|w:S W:D w:n|Shift word block left", "SHRBLK|R|w:S W:D w:n|Shift word block right",
            "CKADD|R|w:S1 w:S2 W:D|Clock add", "CKSUB|R|w:S1 w:S2 W:D|Clock subtract", "CKSEC|R|w:S W:D|Clock to seconds",
            "HOUR|R|w:S W:D o:B|Hour meter", "SQR|R|w:S W:D|Square root of word", "NEGF|R|f:S F:D|Negate float",
            "BCDD|R|d:S D:D|Binary to BCD, double word", "BIND|R|d:S D:D|BCD to binary, double word",
            "LIMIT|R|w:L w:H w:S W:D|Limit word", "LIMITD|R|d:L d:H d:S D:D|Limit double word", "LIMITF|R|f:L f:H f:S F:D|Limit float",
            "BAND|R|w:L w:H w:S W:D|Dead band", "BANDD|R|d:L d:H d:S D:D|Dead band, double word", "BANDF|R|f:L f:H f:S F:D|Dead band, float",
            "ZONE|R|w:L w:H w:S W:D|Zone control", "ZONED|R|d:L d:H d:S D:D|Zone control, double word", "ZONEF|R|f:L f:H f:S F:D|Zone control, float",
            "SCL|R|w:S w:m W:D|Scale", "SCLD|R|d:S w:m D:D|Scale, double word", "SCLF|R|f:S w:m F:D|Scale, float",
            "SCL2|R|w:S w:m W:D|Scale by table", "SCL2D|R|d:S w:m D:D|Scale by table, double word", "SCL2F|R|f:S w:m F:D|Scale by table, float",
            "ISTNEXT|R||Next initial state", "CAMA|R|w:S W:D|Absolute cam", "CAMR|R|w:S W:D|Relative cam",
            "TKY|R|x:S W:D o:B|Ten-key input", "TKYD|R|x:S D:D o:B|Ten-key input, double word",
            "HKY|R|x:S y:D1 W:D2 o:B|Hex key input", "HKYD|R|x:S y:D1 D:D2 o:B|Hex key input, double word", "REF|R|b:S w:n|Refresh",
            "BKADD|R|w:S1 w:S2 W:D w:n|Block add", "BKSUB|R|w:S1 w:S2 W:D w:n|Block subtract",
            "DBKADD|R|d:S1 d:S2 D:D w:n|Block add, double word", "DBKSUB|R|d:S1 d:S2 D:D w:n|Block subtract, double word",
            "BKE|R|w:S1 w:S2 o:D w:n|Block equal", "BKNE|R|w:S1 w:S2 o:D w:n|Block not equal", "BKGE|R|w:S1 w:S2 o:D w:n|Block greater or equal",
            "BKLE|R|w:S1 w:S2 o:D w:n|Block less or equal", "BKG|R|w:S1 w:S2 o:D w:n|Block greater", "BKL|R|w:S1 w:S2 o:D w:n|Block less",
            "DBKE|R|d:S1 d:S2 o:D w:n|Block equal, double word", "DBKNE|R|d:S1 d:S2 o:D w:n|Block not equal, double word",
            "DBKGE|R|d:S1 d:S2 o:D w:n|Block greater or equal, double word", "DBKLE|R|d:S1 d:S2 o:D w:n|Block less or equal, double word",
            "DBKG|R|d:S1 d:S2 o:D w:n|Block greater, double word", "DBKL|R|d:S1 d:S2 o:D w:n|Block less, double word",
            "ANS|R|t:T w:K s:D|Annunciator set", "ANR|R||Annunciator reset", "ZPUSH|R|W:D|Save index registers", "ZPOP|R|W:D|Restore index registers",
            "WTOB|R|w:S W:D w:n|Word to bytes", "BTOW|R|w:S W:D w:n|Bytes to word", "UNI|R|w:S W:D w:n|Unite nibbles", "DIS|R|w:S W:D w:n|Split nibbles",
            "SWAP|R|W:S|Swap bytes", "SORT2|R|w:S k:m k:n W:D w:m|Sort table", "DSORT2|R|d:S k:m k:n D:D w:m|Sort table, double word",
            "ASIN|R|f:S F:D|Arc sine", "ACOS|R|f:S F:D|Arc cosine", "ATAN|R|f:S F:D|Arc tangent", "RAD|R|f:S F:D|Degrees to radians", "DEG|R|f:S F:D|Radians to degrees",
            "STR|R|w:S1 w:S2 W:D|Word to string", "STRD|R|w:S1 d:S2 W:D|Double word to string", "VAL|R|w:S W:D1 W:D2|String to word",
            "VALD|R|w:S W:D1 D:D2|String to double word", "STRADD|R|w:S1 w:S2 W:D|Join strings", "STRLEN|R|w:S W:D|String length",
            "LEFT|R|w:S W:D w:n|Left of string", "RIGHT|R|w:S W:D w:n|Right of string", "MIDR|R|w:S1 W:D w:S2|Read middle of string",
            "MIDW|R|w:S1 W:D w:S2|Write middle of string", "INSTR|R|w:S1 w:S2 W:D w:n|Find in string", "STRMOV|R|w:S W:D|Move string",
            "TTMR|R|W:D w:n|Teaching timer", "STMR|R|t:T w:m o:D|Special timer", "RAMP|R|w:S1 w:S2 W:D w:n|Ramp",
            "RAMPR|R|w:S1 w:S2 W:D w:n|Ramp, repeated", "DUTY|R|w:S1 w:S2 o:D|Timing pulse", "CRC16|R|w:S W:D w:n|CRC-16",
            "CRC8|R|w:S W:D w:n|CRC-8", "ASCI16|R|w:S W:D w:n|Hex to ASCII, 16-bit", "ASCI8|R|w:S W:D w:n|Hex to ASCII, 8-bit",
            "HEX16|R|w:S W:D w:n|ASCII to hex, 16-bit", "HEX8|R|w:S W:D w:n|ASCII to hex, 8-bit", "PRUN|R|w:S W:D|Octal transfer",
            "PRUND|R|d:S D:D|Octal transfer, double word", "SRND|R|w:S|Random seed", "RND|R|W:D|Random number",
            "EXPR|R|e:E W:D|Word expression", "EXPRD|R|e:E D:D|Double word expression", "EXPRF|R|e:E F:D|Float expression",
            "EXPRB|I|e:E|Condition expression",
            "LDPB|I|b:B|Load on rising edge of the result", "LDFB|I|b:B|Load on falling edge of the result",
            "WON|I|w:S k:n|Word bit on", "WOF|I|w:S k:n|Word bit off", "WUE|I|w:S k:n|Word bit rising edge", "WDE|I|w:S k:n|Word bit falling edge",
            "LDCALL|I|N:F|Load result of routine", "LDCALLM|I|N:F|Load result of function",
            "PWMS|R|w:S1 w:S2 Y:Y|Pulse width modulation, high speed",
            "EPID|R|k:n a:S a:S1 a:S2 O:D|Extended PID control",
            "S_I|R|w:S W:D|String to integer", "S_DI|R|w:S D:D|String to double integer", "S_R|R|w:S F:D|String to float",
            "I_S|R|w:S W:D|Integer to string", "DI_S|R|d:S W:D|Double integer to string", "R_S|R|f:S W:D|Float to string",
            "EDRVI|R|d:n d:V Y:Y Y:DIR|Relative positioning, extended", "EDRVA|R|d:n d:V Y:Y Y:DIR|Absolute positioning, extended",
            "DESTIP|R|w:S|Set IP address", "MBUSTCP|R|w:S1 w:S2 W:D1 W:D2|Modbus TCP master",
            "TECAM_DATASET|R|k:n a:S1 a:S2 m:D|Table cam data set", "TECAM|R|k:n a:S|Table cam",
            "SPD|R|x:S w:n W:D|Pulse density", "DVIT|R|d:n d:V Y:Y Y:DIR|Interrupt positioning",
            "EHSCS|R|C:C k:P|High-speed counter compare, extended", "MOD|R|w:S1 w:S2 W:D|Word modulo", "MODD|R|d:S1 d:S2 D:D|Double word modulo",
            "A|O||Output action", "A2|I||Branch start",
            "HLINE|H||Horizontal line", "VLINE|H||Vertical line", "LINEEXTEND|S||Line extension", "LINEEXTENDTARGET|S||Line extension target",
            "UNITCOMMENT|S||Unit comment", "LINECOMMENT|S||Line comment", "NULL|S||",
        };

        /// <summary>
        /// C# runs all static field initializers (regexes, kinds, operandnames, table) before this
        /// body, so every map it reads is already filled. An exception here leaves the type
        /// unusable, and any later access throws TypeInitializationException.
        /// </summary>
        static LadderUnitModel()
        {
            // NULL is the last Types member, so count equals the number of members. It is also the
            // number of table rows read: a shorter table throws here, and extra rows are ignored.
            int count = (int)Types.NULL + 1;
            Formats = new LadderUnitFormat[count];
            TypeOfNames = new Dictionary<string, Types>();
            // Row i is taken to describe Types value i. For example, row 9 is OUT because OUT is
            // the tenth member.
            for (int i = 0; i < count; i++)
            {
                // Gives name, shape letter, operand list and description. Only the first four
                // parts are read, so a '|' inside a description would cut it short. "NULL|S||"
                // still splits into four parts, the last two empty.
                string[] parts = table[i].Split('|');
                List<ValueFormat> formats = new List<ValueFormat>();
                // Dropping empty entries makes an empty operand field yield no operands. For
                // example, "ANDW|R|w:S1 w:S2 W:D|Word AND" yields S1 and S2 as readable words and
                // D as a writable word.
                foreach (string operand in parts[2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The letter before the colon selects the kind. A letter missing from kinds
                    // throws KeyNotFoundException and fails the whole static constructor.
                    Kind kind = kinds[operand[0]];
                    // Skips the kind letter and the colon, so "W:D1" gives "D1". Every operand
                    // must therefore use exactly a one-letter kind followed by a colon.
                    string name = operand.Substring(2);
                    string[] fullnames;
                    // All names used in the shown table are keys of operandnames. Any other name
                    // would use the short name for both display strings.
                    if (!operandnames.TryGetValue(name, out fullnames)) fullnames = new[] { name, name };
                    // formats.Count is read before Add, so it is the operand's zero-based
                    // position. For ANDW it gives S1 = 0, S2 = 1 and D = 2.
                    formats.Add(new ValueFormat(name, kind.Type, kind.CanRead, kind.CanWrite, formats.Count, kind.Regexs,
                        null, fullnames[0], fullnames[1]));
                }
                Shapes shape;
                // For example, ANDW's "R" gives OutputRect and MEP's "S" falls to Special.
                switch (parts[1])
                {
                    case "I": shape = Shapes.Input; break;
                    case "O": shape = Shapes.Output; break;
                    case "R": shape = Shapes.OutputRect; break;
                    case "H": shape = Shapes.HLine; break;
                    default: shape = Shapes.Special; break;
                }
                // The row's mnemonic, not the enum name, becomes the format's Name, so
                // Formats[(int)Types.DPLSF].Name is "PLSF". LadderUnitFormat keeps this formats
                // list itself.
                Formats[i] = new LadderUnitFormat(parts[0], shape, Outlines.NULL, parts[3], formats);
                // The indexer overwrites, so if two rows ever shared a mnemonic, the later row's
                // type would win.
                TypeOfNames[parts[0]] = (Types)i;
                // Registers the enum name as a second key. For LDWEQ, both "LDW=" and "LDWEQ" lead
                // to the same type. Where the name and mnemonic match, such as LD, this simply
                // rewrites the same entry.
                TypeOfNames[((Types)i).ToString()] = (Types)i;
            }
        }

        #endregion
    }
}
