namespace SolmeLin.Device
{
    /// <summary>
    /// A range of register addresses from Start up to, not including, End; the default range is empty.
    /// </summary>
    public struct IntRange
    {
        private uint start;
        private uint end;

        public IntRange(uint _start, uint _end)
        {
            start = _start;
            end = _end;
        }

        public uint Start { get { return start; } }
        public uint End { get { return end; } }

        public bool AssertValue(uint value)
        {
            return value >= start && value < end;
        }
    }
}
