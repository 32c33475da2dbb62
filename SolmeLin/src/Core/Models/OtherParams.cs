/*
 * Holds the real-time clock and watchdog settings as fields behind properties; every setter stores
 * the value, then raises PropertyChanged with that property's name, even when the value is
 * unchanged.
 */
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Real-time clock coding and format (the number written to the runtime as rtmode), and the
    /// watchdog switch and time in milliseconds.
    /// </summary>
    public class OtherParams : IOtherParams, INotifyPropertyChanged
    {
        private bool isrtcbcd;
        private int realtime_format;
        private bool isusewdg;
        private int wdg_time;

        public OtherParams()
        {
            // A new instance starts with the watchdog on at 200 ms, while BCD coding and the clock
            // format keep their defaults of false and 0.
            isusewdg = true;
            wdg_time = 200;
        }

        public bool IsRTCBCD { get { return isrtcbcd; } set { isrtcbcd = value; InvokePropertyChanged("IsRTCBCD"); } }
        public int RealTime_Format { get { return realtime_format; } set { realtime_format = value; InvokePropertyChanged("RealTime_Format"); } }
        public bool IsUseWDG { get { return isusewdg; } set { isusewdg = value; InvokePropertyChanged("IsUseWDG"); } }
        public int WDG_Time { get { return wdg_time; } set { wdg_time = value; InvokePropertyChanged("WDG_Time"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(string propertyname)
        {
            // With no subscriber the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
