namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The value board's list: one string slot per value name. Fixed part 8 bytes (6 unused), so
    /// the caller sets HeaderSize to 4 * (2 + count) before it stores the names.
    /// </summary>
    public class ValueBoardHeader : BaseFileHeader
    {
        public ValueBoardHeader() : base(8, true)
        {
        }

        public int[] spValue { get { return Slots; } }
    }
}
