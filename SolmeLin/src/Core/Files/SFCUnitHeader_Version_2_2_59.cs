/*
 * Extends the 16-byte SFC unit, which ends with dwReserved at 12, by a comment string at 16, for
 * 20 bytes in all.
 */
namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The 2.2.59 SFC unit, which adds the comment (string slot 0).
    /// </summary>
    public class SFCUnitHeader_Version_2_2_59 : SFCUnitHeader
    {
        private static readonly int[] strings = { 16 };

        public SFCUnitHeader_Version_2_2_59() : this(20)
        {
        }

        /// <summary>
        /// Takes the size so the 2.3.2 unit can pass its own through; both use 20.
        /// </summary>
        protected SFCUnitHeader_Version_2_2_59(int _fixedsize) : base(_fixedsize)
        {
            SetNone(16);
        }

        public int spComment { get { return GetInt32(16); } set { SetInt32(16, value); } }

        protected override int[] StringOffsets { get { return strings; } }
    }
}
