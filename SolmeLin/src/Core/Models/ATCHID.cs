/*
 * Turns a small integer identifier into a display label built as "[K" + id + "]", then a device
 * name, then a suffix taken from the localized resources. The public constants list the 48
 * recognized identifiers, 0 through 47, and ToString switches on the stored id to pick the name
 * and suffix. The IsNotFGM flag changes only ids 8 to 13: when it is set, they get X2 or X3 names
 * and the suffixes used by the X groups, instead of Y000 to Y005 with the Y suffix. Any other int
 * is accepted and falls through to the default object text.
 */
namespace SolmeLin.Core.Models
{
    public class ATCHID
    {
        /// <summary>
        /// Values follow declaration order, not device order: X0 and X1 take 0 to 5, the timers
        /// take 6 and 7, the Y entries take 8 to 17, the C entries take 18 to 29, and X2 through X7
        /// continue at 30 to 47. Leading zeros are plain decimal in C#, so 08 and 09 compile as
        /// eight and nine.
        /// </summary>
        public const int X0UE = 00;
        public const int X0DE = 01;
        public const int X0E = 02;
        public const int X1UE = 03;
        public const int X1DE = 04;
        public const int X1E = 05;
        public const int TIM0 = 06;
        public const int TIM1 = 07;
        public const int Y0FIN = 08;
        public const int Y1FIN = 09;
        public const int Y2FIN = 10;
        public const int Y3FIN = 11;
        public const int Y4FIN = 12;
        public const int Y5FIN = 13;
        public const int Y6FIN = 14;
        public const int Y7FIN = 15;
        /// <summary>
        /// The Y names jump from Y7FIN to Y10FIN while the values stay contiguous, 15 then 16.
        /// </summary>
        public const int Y10FIN = 16;
        public const int Y11FIN = 17;
        public const int C235 = 18;
        public const int C236 = 19;
        public const int C237 = 20;
        public const int C238 = 21;
        public const int C239 = 22;
        public const int C240 = 23;
        public const int C241 = 24;
        public const int C242 = 25;
        public const int C243 = 26;
        public const int C244 = 27;
        public const int C245 = 28;
        public const int C246 = 29;
        public const int X2UE = 30;
        public const int X2DE = 31;
        public const int X2E = 32;
        public const int X3UE = 33;
        public const int X3DE = 34;
        public const int X3E = 35;
        public const int X4UE = 36;
        public const int X4DE = 37;
        public const int X4E = 38;
        public const int X5UE = 39;
        public const int X5DE = 40;
        public const int X5E = 41;
        public const int X6UE = 42;
        public const int X6DE = 43;
        public const int X6E = 44;
        public const int X7UE = 45;
        public const int X7DE = 46;
        public const int X7E = 47;

        /// <summary>
        /// Stored as given; nothing checks it against the constants, so an unknown id only shows up
        /// as the fallback label in ToString.
        /// </summary>
        private int id;
        /// <summary>
        /// Defaults to false, which gives ids 8 to 13 their Y labels.
        /// </summary>
        private bool isnotfgm;

        public ATCHID(int _id)
        {
            id = _id;
        }

        public override string ToString()
        {
            // Each label is "[K{id}]" plus a device name plus a resource suffix; for example id 3
            // yields "[K3]X1" followed by ATCH_UE, and id 33 yields "[K33]X3" followed by the same
            // suffix.
            switch (id)
            {
                case X0UE: return string.Format("[K{0}]X0{1}", id, Properties.Resources.ATCH_UE);
                case X0DE: return string.Format("[K{0}]X0{1}", id, Properties.Resources.ATCH_DE);
                case X0E: return string.Format("[K{0}]X0{1}", id, Properties.Resources.ATCH_E);
                case X1UE: return string.Format("[K{0}]X1{1}", id, Properties.Resources.ATCH_UE);
                case X1DE: return string.Format("[K{0}]X1{1}", id, Properties.Resources.ATCH_DE);
                case X1E: return string.Format("[K{0}]X1{1}", id, Properties.Resources.ATCH_E);
                case X2UE: return string.Format("[K{0}]X2{1}", id, Properties.Resources.ATCH_UE);
                case X2DE: return string.Format("[K{0}]X2{1}", id, Properties.Resources.ATCH_DE);
                case X2E: return string.Format("[K{0}]X2{1}", id, Properties.Resources.ATCH_E);
                case X3UE: return string.Format("[K{0}]X3{1}", id, Properties.Resources.ATCH_UE);
                case X3DE: return string.Format("[K{0}]X3{1}", id, Properties.Resources.ATCH_DE);
                case X3E: return string.Format("[K{0}]X3{1}", id, Properties.Resources.ATCH_E);
                case X4UE: return string.Format("[K{0}]X4{1}", id, Properties.Resources.ATCH_UE);
                case X4DE: return string.Format("[K{0}]X4{1}", id, Properties.Resources.ATCH_DE);
                case X4E: return string.Format("[K{0}]X4{1}", id, Properties.Resources.ATCH_E);
                case X5UE: return string.Format("[K{0}]X5{1}", id, Properties.Resources.ATCH_UE);
                case X5DE: return string.Format("[K{0}]X5{1}", id, Properties.Resources.ATCH_DE);
                case X5E: return string.Format("[K{0}]X5{1}", id, Properties.Resources.ATCH_E);
                case X6UE: return string.Format("[K{0}]X6{1}", id, Properties.Resources.ATCH_UE);
                case X6DE: return string.Format("[K{0}]X6{1}", id, Properties.Resources.ATCH_DE);
                case X6E: return string.Format("[K{0}]X6{1}", id, Properties.Resources.ATCH_E);
                case X7UE: return string.Format("[K{0}]X7{1}", id, Properties.Resources.ATCH_UE);
                case X7DE: return string.Format("[K{0}]X7{1}", id, Properties.Resources.ATCH_DE);
                case X7E: return string.Format("[K{0}]X7{1}", id, Properties.Resources.ATCH_E);
                // These six cases put the device name in placeholder {2} ahead of the suffix in
                // {1}, and the flag chooses both. Id 10 gives "[K10]X2" plus ATCH_E when IsNotFGM
                // is set, and "[K10]Y002" plus ATCH_YF when it is not. Ids 8 to 10 map to X2 and
                // ids 11 to 13 map to X3, in ATCH_UE, ATCH_DE, ATCH_E order.
                case Y0FIN: return string.Format("[K{0}]{2}{1}", id, isnotfgm ? Properties.Resources.ATCH_UE : Properties.Resources.ATCH_YF, isnotfgm ? "X2" : "Y000");
                case Y1FIN: return string.Format("[K{0}]{2}{1}", id, isnotfgm ? Properties.Resources.ATCH_DE : Properties.Resources.ATCH_YF, isnotfgm ? "X2" : "Y001");
                case Y2FIN: return string.Format("[K{0}]{2}{1}", id, isnotfgm ? Properties.Resources.ATCH_E: Properties.Resources.ATCH_YF, isnotfgm ? "X2" : "Y002");
                case Y3FIN: return string.Format("[K{0}]{2}{1}", id, isnotfgm ? Properties.Resources.ATCH_UE : Properties.Resources.ATCH_YF, isnotfgm ? "X3" : "Y003");
                case Y4FIN: return string.Format("[K{0}]{2}{1}", id, isnotfgm ? Properties.Resources.ATCH_DE : Properties.Resources.ATCH_YF, isnotfgm ? "X3" : "Y004");
                case Y5FIN: return string.Format("[K{0}]{2}{1}", id, isnotfgm ? Properties.Resources.ATCH_E : Properties.Resources.ATCH_YF, isnotfgm ? "X3" : "Y005");
                // From Y006 on the flag is ignored, and the label is always a Y name with ATCH_YF.
                case Y6FIN: return string.Format("[K{0}]Y006{1}", id, Properties.Resources.ATCH_YF);
                case Y7FIN: return string.Format("[K{0}]Y007{1}", id, Properties.Resources.ATCH_YF);
                case Y10FIN: return string.Format("[K{0}]Y010{1}", id, Properties.Resources.ATCH_YF);
                case Y11FIN: return string.Format("[K{0}]Y011{1}", id, Properties.Resources.ATCH_YF);
                case C235: return string.Format("[K{0}]C235{1}", id, Properties.Resources.ATCH_CF);
                case C236: return string.Format("[K{0}]C236{1}", id, Properties.Resources.ATCH_CF);
                case C237: return string.Format("[K{0}]C237{1}", id, Properties.Resources.ATCH_CF);
                case C238: return string.Format("[K{0}]C238{1}", id, Properties.Resources.ATCH_CF);
                case C239: return string.Format("[K{0}]C239{1}", id, Properties.Resources.ATCH_CF);
                case C240: return string.Format("[K{0}]C240{1}", id, Properties.Resources.ATCH_CF);
                case C241: return string.Format("[K{0}]C241{1}", id, Properties.Resources.ATCH_CF);
                case C242: return string.Format("[K{0}]C242{1}", id, Properties.Resources.ATCH_CF);
                case C243: return string.Format("[K{0}]C243{1}", id, Properties.Resources.ATCH_CF);
                case C244: return string.Format("[K{0}]C244{1}", id, Properties.Resources.ATCH_CF);
                case C245: return string.Format("[K{0}]C245{1}", id, Properties.Resources.ATCH_CF);
                case C246: return string.Format("[K{0}]C246{1}", id, Properties.Resources.ATCH_CF);
                // Timer labels carry no device name; the whole text after the prefix comes from
                // the resource.
                case TIM0: return string.Format("[K{0}]{1}", id, Properties.Resources.ATCH_TIM0);
                case TIM1: return string.Format("[K{0}]{1}", id, Properties.Resources.ATCH_TIM1);
                // Unlisted ids return the default object text, which is the full type name, with
                // no K prefix.
                default: return base.ToString();
            }
        }

        public int ID { get { return id; } }
        /// <summary>
        /// ToString reads this on every call, so changing it after construction changes later
        /// labels without rebuilding the object.
        /// </summary>
        public bool IsNotFGM
        {
            get { return isnotfgm; }
            set { isnotfgm = value; }
        }
    }
}
