namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The 2.2.66 ZRNR data, which adds the origin signal's pole.
    /// </summary>
    public class ZRNRHeader_2_2_66 : ZRNRHeader
    {
        public ZRNRHeader_2_2_66() : base(30)
        {
        }

        public byte bOriginPole { get { return GetByte(28); } set { SetByte(28, value); } }
    }
}
