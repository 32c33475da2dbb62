namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The "other" property page: the real-time clock's BCD coding and format, and the watchdog.
    /// </summary>
    public interface IOtherParams : IParams
    {
        bool IsRTCBCD { get; }
        int RealTime_Format { get; }
        bool IsUseWDG { get; }
        int WDG_Time { get; }
    }
}
