namespace SolmeLin.Core.Files
{
    /// <summary>
    /// A CALL unit's entry in the call table: where it is, then one string slot per argument
    /// register. Fixed part 8 bytes and 4 bytes per argument slot.
    /// </summary>
    public class CALLTableHeader : BaseFileHeader
    {
        public CALLTableHeader() : base(8, true)
        {
        }

        public ushort wNetworkID { get { return GetUInt16(2); } set { SetUInt16(2, value); } }
        public ushort wX { get { return GetUInt16(4); } set { SetUInt16(4, value); } }
        public ushort wY { get { return GetUInt16(6); } set { SetUInt16(6, value); } }

        public int[] spArgs { get { return Slots; } }

        /// <summary>
        /// The number of argument slots, (HeaderSize - 8) / 4.
        /// </summary>
        public int ArgsCount { get { return Slots.Length; } }
    }
}
