namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The 2.3.15 EPID loop, which adds the PID mode, the stability check and the adjust status.
    /// </summary>
    public class EPIDItemHeader_Version_2_3_15 : EPIDItemHeader
    {
        public EPIDItemHeader_Version_2_3_15() : base(102)
        {
        }

        public int dwPIDMode { get { return GetInt32(90); } set { SetInt32(90, value); } }
        public int dwStabCheck { get { return GetInt32(94); } set { SetInt32(94, value); } }
        public int dwAdjustStatus { get { return GetInt32(98); } set { SetInt32(98, value); } }
    }
}
