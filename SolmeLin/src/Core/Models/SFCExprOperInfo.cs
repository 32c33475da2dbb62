/*
 * Keeps a fixed table that describes each expression operator: its enum value, its source text, a
 * packed priority and the positions where it may appear. Because the constructor is private, the
 * static Infos array is the only place instances come from. All four fields are set once and are
 * exposed through getters only.
 */
namespace SolmeLin.Core.Models
{
    public class SFCExprOperInfo
    {
        #region Constructor

        /// <summary>
        /// Stores the values unchanged; being private, it can only be called from the Infos
        /// initializer.
        /// </summary>
        private SFCExprOperInfo(SFCExprOper _oper, string _text, int _priority, SFCExprOperLocation _supportlocations)
        {
            oper = _oper;
            text = _text;
            priority = _priority;
            supportlocations = _supportlocations;
        }

        #endregion

        #region Members

        private SFCExprOper oper;
        private string text;
        /// <summary>
        /// Packs two ranks: a major rank shifted left by 8 and a minor rank in the low 8 bits. For
        /// example, Minus is (11 &lt;&lt; 8) + 5 = 2816 + 5 = 2821, just above Plus at 2816, and
        /// Times and Divide share 10 &lt;&lt; 8 = 2560.
        /// </summary>
        private int priority;
        /// <summary>
        /// A flag combination; Minus is the only entry that sets both Left and Right.
        /// </summary>
        private SFCExprOperLocation supportlocations;

        #endregion

        #region Properties

        public SFCExprOper Oper
        {
            get { return oper; }
        }

        public string Text
        {
            get { return text; }
        }

        public int Priority
        {
            get { return priority; }
        }

        public SFCExprOperLocation SupportLocations
        {
            get { return supportlocations; }
        }

        #endregion

        #region Data Model

        /// <summary>
        /// End has empty text, priority -1 and no locations, which puts it below every other entry,
        /// since the smallest other value is 100 (not, mep, mef and the point operator). The six
        /// comparison operators all share 20 &lt;&lt; 8 = 5120, while and, or and xor rise from
        /// 25856 to 26368.
        /// </summary>
        public static readonly SFCExprOperInfo[] Infos = new SFCExprOperInfo[]
        {
            new SFCExprOperInfo(SFCExprOper.End        , ""               , -1                             , SFCExprOperLocation.None),
            new SFCExprOperInfo(SFCExprOper.Not        , "not"            , (0 << 8) + (100 & 255)         , SFCExprOperLocation.Left),
            new SFCExprOperInfo(SFCExprOper.And        , "and"            , (101 << 8)                     , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.Or         , "or"             , (102 << 8)                     , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.Xor        , "xor"            , (103 << 8)                     , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.MEP        , "mep"            , (0 << 8) + (100 & 255)         , SFCExprOperLocation.Left),
            new SFCExprOperInfo(SFCExprOper.MEF        , "mef"            , (0 << 8) + (100 & 255)         , SFCExprOperLocation.Left),
            new SFCExprOperInfo(SFCExprOper.Plus       , "+"              , (11 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.Minus      , "-"              , (11 << 8) + 5                  , SFCExprOperLocation.Left | SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.Times      , "*"              , (10 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.Divide     , "/"              , (10 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.Point      , "."              , (0 << 8) + (100 & 255)         , SFCExprOperLocation.Left),
            new SFCExprOperInfo(SFCExprOper.LS         , "<"              , (20 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.GT         , ">"              , (20 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.EQ         , "="              , (20 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.GE         , ">="             , (20 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.LE         , "<="             , (20 << 8)                      , SFCExprOperLocation.Right),
            new SFCExprOperInfo(SFCExprOper.NE         , "!="             , (20 << 8)                      , SFCExprOperLocation.Right),
        };

        #endregion
    }
}
