/*
 * Wraps one PLCInstruction as an entry of an InstructionNetworkModel, carrying an ID, a status, a
 * message and a quick-info row, and keeps a static table that describes every instruction type.
 * The static constructor fills Formats by enum position, pairing each instruction type with a
 * ladder unit type, an Action and its text name. It then indexes the same formats by name in
 * FormatOfNames. On an instance, the Inst setter keeps the instruction's Origin back-link pointing
 * at this wrapper. The indexer and ToInstString render text from the instruction's prototype when
 * it has one and from its own arguments otherwise, and GetHashCode follows that text. Dispose
 * breaks these links.
 */
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolmeLin.Core.Generate
{
    public class PLCOriginInst : IOriginInstruction, IDisposable
    {
        /// <summary>
        /// Indexed by (int)Types, with length EndOfEnum. The static constructor assigns every slot
        /// from LD through ORFB, so a lookup by any real member finds a format.
        /// </summary>
        public static readonly PLCInstFormat[] Formats;
        /// <summary>
        /// Keyed by each format's Name rather than by the enum spelling. Comparison entries are
        /// keyed by operator text such as "LDW=", and loop-built entries by the ladder unit's own
        /// name.
        /// </summary>
        public static readonly Dictionary<string, PLCInstFormat> FormatOfNames;

        /// <summary>
        /// Set only by the constructor, exposed read-only through Parent, and cleared by Dispose.
        /// </summary>
        private InstructionNetworkModel parent;
        /// <summary>
        /// Stays 0 until ID is assigned.
        /// </summary>
        private int id;
        /// <summary>
        /// Written only through the Inst setter, so that the instruction's Origin link stays in
        /// step with it.
        /// </summary>
        private PLCInstruction inst;

        /// <summary>
        /// Status is an auto property of type int, so a new instance starts at 0, which is
        /// STATUS_ACCEPT.
        /// </summary>
        public const int STATUS_ACCEPT = 0;        // 运行正常
        public const int STATUS_WARNING = 1;        // 运行正常，存在警告
        public const int STATUS_ERROR = 2;        // 运行发生错误，应当停止运行

        /// <summary>
        /// Starts as null in the constructor and is reset to null by Dispose.
        /// </summary>
        private InstructionRowQuickInfo quickitem;

        /// <summary>
        /// Member order is load-bearing. EndOfEnum must stay last because it sizes Formats.
        /// OUT..ALTP and WTOD..MODD are paired with LadderUnitModel.Types by offset, and ANDB is
        /// the upper bound of the WTOD loop.
        /// </summary>
        public enum Types
        {
            LD, AND, OR, // 触点及块操作
            LDI, ANDI, ORI, // 常闭触点
            LDIM, ANDIM, ORIM,

            LDIIM, ANDIIM, ORIIM,
            LDP, ANDP, ORP, // 上升沿触点
            LDF, ANDF, ORF, // 下降沿触点

            LDMEP, MEP, ORMEP, // 使能脉冲方式
            LDMEF, MEF, ORMEF, // 使能脉冲方式脉冲结束

            LDINV, INV, ORINV,

            OUT, OUTIM, SET, SETIM, RST, RSTIM, ALT, ALTP,

            /// <summary>
            /// Each row holds one comparison operator in LD, A and OR forms for the W, D and F
            /// variants. Each variant has its own ladder type, shared by its three forms.
            /// </summary>
            LDWEQ, AWEQ, ORWEQ, LDDEQ, ADEQ, ORDEQ, LDFEQ, AFEQ, ORFEQ,
            LDWNE, AWNE, ORWNE, LDDNE, ADNE, ORDNE, LDFNE, AFNE, ORFNE,
            LDWLE, AWLE, ORWLE, LDDLE, ADLE, ORDLE, LDFLE, AFLE, ORFLE,
            LDWGE, AWGE, ORWGE, LDDGE, ADGE, ORDGE, LDFGE, AFGE, ORFGE,
            LDWL, AWL, ORWL, LDDL, ADL, ORDL, LDFL, AFL, ORFL,
            LDWG, AWG, ORWG, LDDG, ADG, ORDG, LDFG, AFG, ORFG,

            /// <summary>
            /// These four come before WTOD, so the offset loop never reaches them. They are filled
            /// explicitly near the end of the static constructor.
            /// </summary>
            ACALL, ORCALL, ACALLM, ORCALLM,
            WTOD, DTOW, DTOF, BIN, BCD, ROUND, TRUNC,
            INVW, INVD, ANDW, ANDD, ORW, ORD, XORW, XORD, MOVD, MOV, MOVF, MVBLK, MVDBLK,
            ADDF, SUBF, MULF, DIVF, SQRT, SIN, COS, TAN, LN, EXP, ADD, ADDD,
            SUB, SUBD, MUL, MULW, MULD, DIV, DIVW, DIVD, INC, INCD, DEC, DECD,
            TON, TOF, TONR, WDT, CTU, CTD, CTUD,
            FOR, NEXT, JMP, LBL, CALL, CALLM, STL, STLE, ST,
            SHL, SHLD, SHR, SHRD, ROL, ROLD, ROR, RORD, SHLB, SHRB,
            ATCH, DTCH, EI, DI, TRD, TWR, MBUS, SEND, REV,
            DPLSF, DPWM, DPLSY, DPLSRD, EPLSR, DPLSA, PLSNEXT, PLSSTOP, DZRND, PTO,
            DDRVI, DDRVA, TBL,
            POLYLINEF, POLYLINEI, LINEF, LINEI, ARCF, ARCI,
            BLOCK, HMIBLOCK,
            PAUSE, ZRNR,
            JOG, FOLLOW, HCNT, EHCNT, CAM, LOG, POW, FACT, CMP, CMPD, CMPF, ZCP, ZCPD, ZCPF,
            NEG, NEGD, XCH, XCHD, XCHF,
            SMOV, FMOV, FMOVD, PID,
            HSCS, TRDS, TWRS, TSEC, RSEC, TCMP, TZCP, WKCMP, WKZCP, CKCMP, CKZCP,
            HMIPLINE, ECAM,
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
            ANS, ANR, ZPUSH, ZPOP, WTOB, BTOW, UNI, DIS, SWAP, SORT2, DSORT2,
            ASIN, ACOS, ATAN, RAD, DEG,
            STR, STRD, VAL, VALD, STRADD, STRLEN, LEFT, RIGHT, MIDR, MIDW, INSTR,
            STRMOV, TTMR, STMR, RAMP, RAMPR, DUTY, CRC16, CRC8, ASCI16, ASCI8,
            HEX16, HEX8, PRUN, PRUND, SRND, RND, EXPR, EXPRD, EXPRF, EXPRB,
            LDPB, LDFB, WON, WOF, WUE, WDE,
            LDCALL, LDCALLM,
            PWMS,
            EPID,
            S_I, S_DI, S_R,
            I_S, DI_S, R_S,
            EDRVI,
            EDRVA,
            DESTIP,
            MBUSTCP,
            TECAM_DATASET,TECAM,
            SPD,
            DVIT,
            EHSCS,
            MOD, MODD,

            /// <summary>
            /// Any member inserted before ANDB falls inside the WTOD loop and needs a matching
            /// LadderUnitModel.Types entry at the same offset.
            /// </summary>
            ANDB, ORB, MPS, MRD, MPP, POP,

            A, A2, ANDPB, ORPB, ANDFB, ORFB,

            /// <summary>
            /// Sentinel used only as the count of real members, when Formats is sized.
            /// </summary>
            EndOfEnum
        };
        /// <summary>
        /// Each format carries one of these. StackDelta reads it to compute the change in stack
        /// depth.
        /// </summary>
        public enum Actions
        {
            LD, AND, OR, ANDB, ORB,    // 与左母线的关系
            MPS, MRD, MPP, POP,        // 操作堆栈
            OUT                        // 在右母线上的动作
        };
        
        /// <summary>
        /// Returns the net change in stack depth: LD adds 1, ANDB, ORB and POP remove 1, and every
        /// other action, including MPS, MRD, MPP and OUT, gives 0. For example, LD, LD, ORB sums to
        /// 1 + 1 - 1 = 1.
        /// </summary>
        public static int StackDelta(Actions action)
        {
            switch ( action )
            {
                case Actions.LD: return 1;
                case Actions.ANDB:
                case Actions.ORB:
                case Actions.POP: return -1;
                default: return 0;
            }
        }
        /// <summary>
        /// Runs once before first use. Formats must be completely filled before FormatOfNames is
        /// built, because the name index copies from it.
        /// </summary>
        static PLCOriginInst()
        {
            // Until assigned, each slot is null.
            Formats = new PLCInstFormat[(int)Types.EndOfEnum];

            /* format[0], format[1], format[2] */
            Formats[(int)Types.LD] = new PLCInstFormat(Types.LD, LadderUnitModel.Types.LD, Actions.LD, "LD");
            // The AND and OR forms reuse the LD form's ladder unit type and differ only in Action.
            // As a result, one ladder type such as LadderUnitModel.Types.LD stands behind three
            // formats.
            Formats[(int)Types.AND] = new PLCInstFormat(Types.AND, LadderUnitModel.Types.LD, Actions.AND, "AND");
            Formats[(int)Types.OR] = new PLCInstFormat(Types.OR, LadderUnitModel.Types.LD, Actions.OR, "OR");

            /* format[3], format[4], format[5] */
            Formats[(int)Types.LDI] = new PLCInstFormat(Types.LDI, LadderUnitModel.Types.LDI, Actions.LD, "LDI");
            Formats[(int)Types.ANDI] = new PLCInstFormat(Types.ANDI, LadderUnitModel.Types.LDI, Actions.AND, "ANDI");
            Formats[(int)Types.ORI] = new PLCInstFormat(Types.ORI, LadderUnitModel.Types.LDI, Actions.OR, "ORI");

            /* format[6], format[7], format[8] */
            Formats[(int)Types.LDIM] = new PLCInstFormat(Types.LDIM, LadderUnitModel.Types.LDIM, Actions.LD, "LDIM");
            Formats[(int)Types.ANDIM] = new PLCInstFormat(Types.ANDIM, LadderUnitModel.Types.LDIM, Actions.AND, "ANDIM");
            Formats[(int)Types.ORIM] = new PLCInstFormat(Types.ORIM, LadderUnitModel.Types.LDIM, Actions.OR, "ORIM");

            /* format[9], format[10], format[11] */
            Formats[(int)Types.LDIIM] = new PLCInstFormat(Types.LDIIM, LadderUnitModel.Types.LDIIM, Actions.LD, "LDIIM");
            Formats[(int)Types.ANDIIM] = new PLCInstFormat(Types.ANDIIM, LadderUnitModel.Types.LDIIM, Actions.AND, "ANDIIM");
            Formats[(int)Types.ORIIM] = new PLCInstFormat(Types.ORIIM, LadderUnitModel.Types.LDIIM, Actions.OR, "ORIIM");

            /* format[12], format[13], format[14] */
            Formats[(int)Types.LDP] = new PLCInstFormat(Types.LDP, LadderUnitModel.Types.LDP, Actions.LD, "LDP");
            Formats[(int)Types.ANDP] = new PLCInstFormat(Types.ANDP, LadderUnitModel.Types.LDP, Actions.AND, "ANDP");
            Formats[(int)Types.ORP] = new PLCInstFormat(Types.ORP, LadderUnitModel.Types.LDP, Actions.OR, "ORP");

            /* format[15], format[16], format[17] */
            Formats[(int)Types.LDF] = new PLCInstFormat(Types.LDF, LadderUnitModel.Types.LDF, Actions.LD, "LDF");
            Formats[(int)Types.ANDF] = new PLCInstFormat(Types.ANDF, LadderUnitModel.Types.LDF, Actions.AND, "ANDF");
            Formats[(int)Types.ORF] = new PLCInstFormat(Types.ORF, LadderUnitModel.Types.LDF, Actions.OR, "ORF");

            /* format[18], format[19], format[20] */
            Formats[(int)Types.LDMEP] = new PLCInstFormat(Types.LDMEP, LadderUnitModel.Types.MEP, Actions.LD, "LDMEP");
            // The series form here has no "A" prefix, so its name is "MEP", while the load and
            // parallel forms are "LDMEP" and "ORMEP".
            Formats[(int)Types.MEP] = new PLCInstFormat(Types.MEP, LadderUnitModel.Types.MEP, Actions.AND, "MEP");
            Formats[(int)Types.ORMEP] = new PLCInstFormat(Types.ORMEP, LadderUnitModel.Types.MEP, Actions.OR, "ORMEP");

            /* format[21], format[22], format[23] */
            Formats[(int)Types.LDMEF] = new PLCInstFormat(Types.LDMEF, LadderUnitModel.Types.MEF, Actions.LD, "LDMEF");
            Formats[(int)Types.MEF] = new PLCInstFormat(Types.MEF, LadderUnitModel.Types.MEF, Actions.AND, "MEF");
            Formats[(int)Types.ORMEF] = new PLCInstFormat(Types.ORMEF, LadderUnitModel.Types.MEF, Actions.OR, "ORMEF");
                         
            /* format[24], format[25], format[26] */
            Formats[(int)Types.LDINV] = new PLCInstFormat(Types.LDINV, LadderUnitModel.Types.INV, Actions.LD, "LDINV");
            Formats[(int)Types.INV] = new PLCInstFormat(Types.INV, LadderUnitModel.Types.INV, Actions.AND, "INV");
            Formats[(int)Types.ORINV] = new PLCInstFormat(Types.ORINV, LadderUnitModel.Types.INV, Actions.OR, "ORINV");

            /* format[27] ~ format[34] */
            for (int i = (int)Types.OUT; i <= (int)Types.ALTP; ++i)
            {
                // This pairs by offset and relies on LadderUnitModel.Types listing OUT..ALTP in
                // the same order. SETIM is OUT+3, so it maps to LadderUnitModel.Types.OUT+3 and
                // takes the name "SETIM" from Enum.GetName. Every member in this range gets
                // Actions.OUT.
                Formats[i] = new PLCInstFormat(
                    (Types)i, LadderUnitModel.Types.OUT + (i - (int)Types.OUT),
                    Actions.OUT,
                    Enum.GetName(typeof(Types), i)
                );
            }
                     
            /* format[35], format[36], format[37], format[38], format[39], format[40], format[41], format[42], format[43] */
            Formats[(int)Types.LDWEQ] = new PLCInstFormat(Types.LDWEQ, LadderUnitModel.Types.LDWEQ, Actions.LD, "LDW=");
            // Names here use operator symbols instead of the enum spelling, so the AWEQ format is
            // found in FormatOfNames under "AW=". AWEQ and ORWEQ both point to
            // LadderUnitModel.Types.LDWEQ.
            Formats[(int)Types.AWEQ] = new PLCInstFormat(Types.AWEQ, LadderUnitModel.Types.LDWEQ, Actions.AND, "AW=");
            Formats[(int)Types.ORWEQ] = new PLCInstFormat(Types.ORWEQ, LadderUnitModel.Types.LDWEQ, Actions.OR, "ORW=");
            Formats[(int)Types.LDDEQ] = new PLCInstFormat(Types.LDDEQ, LadderUnitModel.Types.LDDEQ, Actions.LD, "LDD=");
            Formats[(int)Types.ADEQ] = new PLCInstFormat(Types.ADEQ, LadderUnitModel.Types.LDDEQ, Actions.AND, "AD=");
            Formats[(int)Types.ORDEQ] = new PLCInstFormat(Types.ORDEQ, LadderUnitModel.Types.LDDEQ, Actions.OR, "ORD=");
            Formats[(int)Types.LDFEQ] = new PLCInstFormat(Types.LDFEQ, LadderUnitModel.Types.LDFEQ, Actions.LD, "LDF=");
            Formats[(int)Types.AFEQ] = new PLCInstFormat(Types.AFEQ, LadderUnitModel.Types.LDFEQ, Actions.AND, "AF=");
            Formats[(int)Types.ORFEQ] = new PLCInstFormat(Types.ORFEQ, LadderUnitModel.Types.LDFEQ, Actions.OR, "ORF=");
            
            /* format[44], format[45], format[46], format[47], format[48], format[49], format[50], format[51], format[52] */
            Formats[(int)Types.LDWNE] = new PLCInstFormat(Types.LDWNE, LadderUnitModel.Types.LDWNE, Actions.LD, "LDW<>");
            Formats[(int)Types.AWNE] = new PLCInstFormat(Types.AWNE, LadderUnitModel.Types.LDWNE, Actions.AND, "AW<>");
            Formats[(int)Types.ORWNE] = new PLCInstFormat(Types.ORWNE, LadderUnitModel.Types.LDWNE, Actions.OR, "ORW<>");
            Formats[(int)Types.LDDNE] = new PLCInstFormat(Types.LDDNE, LadderUnitModel.Types.LDDNE, Actions.LD, "LDD<>");
            Formats[(int)Types.ADNE] = new PLCInstFormat(Types.ADNE, LadderUnitModel.Types.LDDNE, Actions.AND, "AD<>");
            Formats[(int)Types.ORDNE] = new PLCInstFormat(Types.ORDNE, LadderUnitModel.Types.LDDNE, Actions.OR, "ORD<>");
            Formats[(int)Types.LDFNE] = new PLCInstFormat(Types.LDFNE, LadderUnitModel.Types.LDFNE, Actions.LD, "LDF<>");
            Formats[(int)Types.AFNE] = new PLCInstFormat(Types.AFNE, LadderUnitModel.Types.LDFNE, Actions.AND, "AF<>");
            Formats[(int)Types.ORFNE] = new PLCInstFormat(Types.ORFNE, LadderUnitModel.Types.LDFNE, Actions.OR, "ORF<>");

            /* format[62], format[63], format[64], format[65], format[66], format[67], format[68], format[69], format[70] */
            Formats[(int)Types.LDWGE] = new PLCInstFormat(Types.LDWGE, LadderUnitModel.Types.LDWGE, Actions.LD, "LDW>=");
            Formats[(int)Types.AWGE] = new PLCInstFormat(Types.AWGE, LadderUnitModel.Types.LDWGE, Actions.AND, "AW>=");
            Formats[(int)Types.ORWGE] = new PLCInstFormat(Types.ORWGE, LadderUnitModel.Types.LDWGE, Actions.OR, "ORW>=");
            Formats[(int)Types.LDDGE] = new PLCInstFormat(Types.LDDGE, LadderUnitModel.Types.LDDGE, Actions.LD, "LDD>=");
            Formats[(int)Types.ADGE] = new PLCInstFormat(Types.ADGE, LadderUnitModel.Types.LDDGE, Actions.AND, "AD>=");
            Formats[(int)Types.ORDGE] = new PLCInstFormat(Types.ORDGE, LadderUnitModel.Types.LDDGE, Actions.OR, "ORD>=");
            Formats[(int)Types.LDFGE] = new PLCInstFormat(Types.LDFGE, LadderUnitModel.Types.LDFGE, Actions.LD, "LDF>=");
            Formats[(int)Types.AFGE] = new PLCInstFormat(Types.AFGE, LadderUnitModel.Types.LDFGE, Actions.AND, "AF>=");
            Formats[(int)Types.ORFGE] = new PLCInstFormat(Types.ORFGE, LadderUnitModel.Types.LDFGE, Actions.OR, "ORF>=");

            /* format[53], format[54], format[55], format[56], format[57], format[58], format[59], format[60], format[61] */
            Formats[(int)Types.LDWLE] = new PLCInstFormat(Types.LDWLE, LadderUnitModel.Types.LDWLE, Actions.LD, "LDW<=");
            Formats[(int)Types.AWLE] = new PLCInstFormat(Types.AWLE, LadderUnitModel.Types.LDWLE, Actions.AND, "AW<=");
            Formats[(int)Types.ORWLE] = new PLCInstFormat(Types.ORWLE, LadderUnitModel.Types.LDWLE, Actions.OR, "ORW<=");
            Formats[(int)Types.LDDLE] = new PLCInstFormat(Types.LDDLE, LadderUnitModel.Types.LDDLE, Actions.LD, "LDD<=");
            Formats[(int)Types.ADLE] = new PLCInstFormat(Types.ADLE, LadderUnitModel.Types.LDDLE, Actions.AND, "AD<=");
            Formats[(int)Types.ORDLE] = new PLCInstFormat(Types.ORDLE, LadderUnitModel.Types.LDDLE, Actions.OR, "ORD<=");
            Formats[(int)Types.LDFLE] = new PLCInstFormat(Types.LDFLE, LadderUnitModel.Types.LDFLE, Actions.LD, "LDF<=");
            Formats[(int)Types.AFLE] = new PLCInstFormat(Types.AFLE, LadderUnitModel.Types.LDFLE, Actions.AND, "AF<=");
            Formats[(int)Types.ORFLE] = new PLCInstFormat(Types.ORFLE, LadderUnitModel.Types.LDFLE, Actions.OR, "ORF<=");

            /* format[80], format[81], format[82], format[83], format[84], format[85], format[86], format[87], format[88] */
            Formats[(int)Types.LDWG] = new PLCInstFormat(Types.LDWG, LadderUnitModel.Types.LDWG, Actions.LD, "LDW>");
            Formats[(int)Types.AWG] = new PLCInstFormat(Types.AWG, LadderUnitModel.Types.LDWG, Actions.AND, "AW>");
            Formats[(int)Types.ORWG] = new PLCInstFormat(Types.ORWG, LadderUnitModel.Types.LDWG, Actions.OR, "ORW>");
            Formats[(int)Types.LDDG] = new PLCInstFormat(Types.LDDG, LadderUnitModel.Types.LDDG, Actions.LD, "LDD>");
            Formats[(int)Types.ADG] = new PLCInstFormat(Types.ADG, LadderUnitModel.Types.LDDG, Actions.AND, "AD>");
            Formats[(int)Types.ORDG] = new PLCInstFormat(Types.ORDG, LadderUnitModel.Types.LDDG, Actions.OR, "ORD>");
            Formats[(int)Types.LDFG] = new PLCInstFormat(Types.LDFG, LadderUnitModel.Types.LDFG, Actions.LD, "LDF>");
            Formats[(int)Types.AFG] = new PLCInstFormat(Types.AFG, LadderUnitModel.Types.LDFG, Actions.AND, "AF>");
            Formats[(int)Types.ORFG] = new PLCInstFormat(Types.ORFG, LadderUnitModel.Types.LDFG, Actions.OR, "ORF>");

            /* format[71], format[72], format[73], format[74], format[75], format[76], format[77], format[78], format[79] */
            Formats[(int)Types.LDWL] = new PLCInstFormat(Types.LDWL, LadderUnitModel.Types.LDWL, Actions.LD, "LDW<");
            Formats[(int)Types.AWL] = new PLCInstFormat(Types.AWL, LadderUnitModel.Types.LDWL, Actions.AND, "AW<");
            Formats[(int)Types.ORWL] = new PLCInstFormat(Types.ORWL, LadderUnitModel.Types.LDWL, Actions.OR, "ORW<");
            Formats[(int)Types.LDDL] = new PLCInstFormat(Types.LDDL, LadderUnitModel.Types.LDDL, Actions.LD, "LDD<");
            Formats[(int)Types.ADL] = new PLCInstFormat(Types.ADL, LadderUnitModel.Types.LDDL, Actions.AND, "AD<");
            Formats[(int)Types.ORDL] = new PLCInstFormat(Types.ORDL, LadderUnitModel.Types.LDDL, Actions.OR, "ORD<");
            Formats[(int)Types.LDFL] = new PLCInstFormat(Types.LDFL, LadderUnitModel.Types.LDFL, Actions.LD, "LDF<");
            Formats[(int)Types.AFL] = new PLCInstFormat(Types.AFL, LadderUnitModel.Types.LDFL, Actions.AND, "AF<");
            Formats[(int)Types.ORFL] = new PLCInstFormat(Types.ORFL, LadderUnitModel.Types.LDFL, Actions.OR, "ORF<");

            // This loop covers every member from WTOD through MODD. It relies on
            // LadderUnitModel.Types listing the same members in the same order from its own WTOD
            // onward, because the ladder type and the name are both taken by offset. Inserting a
            // member into only one of the two enums shifts every later pairing by one. For
            // example, MOD is mapped to whatever LadderUnitModel.Types sits at the same distance
            // from WTOD.
            // The contacts among them (LDPB, WON, LDCALL, EXPRB, ...) load (LD...) or go in series.
            for (int i = (int)Types.WTOD; i < (int)Types.ANDB; ++i)
            {
                // The unit format is read at the same offset as the ladder type, so the Action and
                // Name below come from the ladder unit definition and not from this enum.
                LadderUnitFormat unitformat = LadderUnitModel.Formats[(int)LadderUnitModel.Types.WTOD + (i - (int)Types.WTOD)];
                // The Shape test comes first, so any non-Input unit gets OUT even if its name
                // begins with "LD". An Input unit named "LDPB" gets LD, and an Input unit whose
                // name lacks that prefix gets AND.
                Formats[i] = new PLCInstFormat(
                    (Types)i, LadderUnitModel.Types.WTOD + (i - (int)Types.WTOD),
                    unitformat.Shape != LadderUnitModel.Shapes.Input ? Actions.OUT : unitformat.Name.StartsWith("LD") ? Actions.LD : Actions.AND,
                    unitformat.Name
                );
            }
            // These block and stack operations have no ladder unit of their own, so they point to
            // LadderUnitModel.Types.NULL.
            Formats[(int)Types.ANDB] = new PLCInstFormat(Types.ANDB, LadderUnitModel.Types.NULL, Actions.ANDB, "ANDB");
            Formats[(int)Types.ORB] = new PLCInstFormat(Types.ORB, LadderUnitModel.Types.NULL, Actions.ORB, "ORB");
            Formats[(int)Types.MPS] = new PLCInstFormat(Types.MPS, LadderUnitModel.Types.NULL, Actions.MPS, "MPS");
            Formats[(int)Types.MRD] = new PLCInstFormat(Types.MRD, LadderUnitModel.Types.NULL, Actions.MRD, "MRD");
            Formats[(int)Types.MPP] = new PLCInstFormat(Types.MPP, LadderUnitModel.Types.NULL, Actions.MPP, "MPP");
            Formats[(int)Types.POP] = new PLCInstFormat(Types.POP, LadderUnitModel.Types.NULL, Actions.POP, "POP");
            // A is an output on the right bus, while A2 loads as a new contact.
            Formats[(int)Types.A] = new PLCInstFormat(Types.A, LadderUnitModel.Types.A, Actions.OUT, "A");
            Formats[(int)Types.A2] = new PLCInstFormat(Types.A2, LadderUnitModel.Types.A2, Actions.LD, "A2");

            // The series and parallel forms reuse the LDPB and LDFB ladder types; the LD forms of
            // those were filled by the offset loop.
            Formats[(int)Types.ANDPB] = new PLCInstFormat(Types.ANDPB, LadderUnitModel.Types.LDPB, Actions.AND, "ANDPB");
            Formats[(int)Types.ORPB] = new PLCInstFormat(Types.ORPB, LadderUnitModel.Types.LDPB, Actions.OR, "ORPB");
            Formats[(int)Types.ANDFB] = new PLCInstFormat(Types.ANDFB, LadderUnitModel.Types.LDFB, Actions.AND, "ANDFB");
            Formats[(int)Types.ORFB] = new PLCInstFormat(Types.ORFB, LadderUnitModel.Types.LDFB, Actions.OR, "ORFB");

            // ACALL and ORCALL share the LDCALL ladder type, and ACALLM and ORCALLM share LDCALLM.
            // The loop supplies the LD forms of both.
            Formats[(int)Types.ACALL] = new PLCInstFormat(Types.ACALL, LadderUnitModel.Types.LDCALL, Actions.AND, "ACALL");
            Formats[(int)Types.ORCALL] = new PLCInstFormat(Types.ORCALL, LadderUnitModel.Types.LDCALL, Actions.OR, "ORCALL");
            Formats[(int)Types.ACALLM] = new PLCInstFormat(Types.ACALLM, LadderUnitModel.Types.LDCALLM, Actions.AND, "ACALLM");
            Formats[(int)Types.ORCALLM] = new PLCInstFormat(Types.ORCALLM, LadderUnitModel.Types.LDCALLM, Actions.OR, "ORCALLM");
            
            FormatOfNames = new Dictionary<string, PLCInstFormat>();
            // Dictionary.Add throws on a repeated name, and a null slot would throw on
            // format.Name. The empty catch ends the loop at that point, so any formats after it
            // stay out of FormatOfNames while Formats itself is unaffected.
            try
            {
                foreach ( PLCInstFormat format in Formats )
                {
                    FormatOfNames.Add(format.Name, format);
                }
            }
            catch ( Exception ) {}
        }

        /// <summary>
        /// Assigning through the Inst property instead of the field also points _inst.Origin at
        /// this wrapper. ID remains 0 and Status remains STATUS_ACCEPT until they are set.
        /// </summary>
        public PLCOriginInst(InstructionNetworkModel _parent, PLCInstruction _inst)
        {
            this.parent = _parent;
            this.quickitem = null;
            
            this.Inst = _inst; 
        }
        /// <summary>
        /// Clears the prototype and FBD value on the wrapped instruction before detaching it.
        /// Afterwards inst is null, so ToString, ToInstString and the indexer must not be called,
        /// because they dereference inst without a check.
        /// </summary>
        public void Dispose()
        {
            this.parent = null;
            this.quickitem = null;

            if (Inst != null)
            {
                Inst.ProtoType = null;
                Inst.FBDValue = null;
            }
            // Going through the setter also clears the old instruction's Origin.
            Inst = null;
        }
        /// <summary>
        /// When a prototype is attached, the prototype's own rendering wins over this wrapper's.
        /// </summary>
        public override string ToString()
        {
            if (this.inst.ProtoType == null)
                return ToInstString();
            return this.inst.ProtoType.ToInstString();
        }
        /// <summary>
        /// Starts with OldInstname and then, for each prototype child, appends a separator and that
        /// child's Text. Without a prototype, the result is only OldInstname.
        /// </summary>
        public string ToInstString()
        {
            StringBuilder s = new StringBuilder();

            s.Append(this.inst.OldInstname);
            // The first separator is chosen by the length of the instruction's own argument 0, and
            // each later one by the length of the previous child's text.
            String prevTextLabel = this.inst[0];
            var prototype = this.inst.ProtoType;
            if (prototype != null)
            {
                for (int i = 0; i < prototype.Children.Count; ++i)
                {
                    // A label of 4 or more characters is followed by one tab and a shorter one by
                    // two. For example, "LD" gets "\t\t" and "MOVD" gets "\t".
                    s.Append(prevTextLabel.Length >= 4 ? "\t" : "\t\t");
                    s.Append(prototype.Children[i].Text);
                    prevTextLabel = prototype.Children[i].Text;
                }
            }
            
            return s.ToString();
        }

        /// <summary>
        /// The hash follows the rendered text, so two wrappers with the same text hash alike.
        /// Changing the instruction's text while the wrapper sits in a hashed collection changes
        /// its hash there.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }
        #region IOriginInstruction 成员

        public InstructionNetworkModel Parent
        {
            get { return this.parent; }
        }

        public int ID
        { 
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Keeps a two-way link: the wrapped instruction's Origin points back at this object. The
        /// old instruction is detached before the new one is attached.
        /// </summary>
        public PLCInstruction Inst
        {
            get
            {
                return this.inst;
            }
            set
            {
                // Reassigning the same instruction is a no-op. If the Origin setter writes back
                // into Inst, this check ends the round trip.
                if ( this.inst == value ) return;
                PLCInstruction inst = this.inst;
                // The field is nulled before the old instruction's Origin is cleared, so any
                // re-entry during that step sees no current instruction.
                this.inst = null;
                if (inst != null)
                {
                    if (inst.Origin != null)
                        inst.Origin = null;
                }
                this.inst = value;
                if (value != null)
                {
                    // Origin is written only when it does not already refer to this wrapper, which
                    // avoids a second assignment when the link is already in place.
                    if ((value.Origin as PLCOriginInst) != this)
                        value.Origin = this;
                }
            }
        }

        /// <summary>
        /// Returns text at an argument position; an index past the end gives "", but a negative
        /// index is not checked.
        /// </summary>
        public string this[int index]
        {
            get
            {
                if (inst.ProtoType == null)
                {
                    // Position 1 prefers the FBD view model's text when one exists. That check
                    // runs before the range check, so it can return text even when inst.Count is 1
                    // or less.
                    if (index == 1)
                    {
                        if (inst.FBDValue?.VM != null)
                            return inst.FBDValue.VM.Text;
                    }
                    if (index >= inst.Count)
                        return "";
                    return inst[index];
                }
                else
                {
                    // With a prototype, position 0 is OldInstname and position k is child k-1.
                    // With two children, index 2 gives Children[1].Text and index 3 gives "".
                    if (index == 0)
                        return inst.OldInstname;
                    else if (index - 1 >= inst.ProtoType.Children.Count)
                        return "";
                    else return inst.ProtoType.Children[index - 1].Text;
                }
            }
        }

        /// <summary>
        /// Holds an int; the STATUS_ constants define 0, 1 and 2 for it.
        /// </summary>
        public int Status
        {
            get;
            set;
        }
        
        public string Message 
        {
            get; 
            set;
        }

        /// <summary>
        /// Holds the quick-info row; cleared to null by the constructor and by Dispose.
        /// </summary>
        public InstructionRowQuickInfo QuickItem
        {
            get { return this.quickitem; }
            set { this.quickitem = value; }
        }
        #endregion
    }
}
