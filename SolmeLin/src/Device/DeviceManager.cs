/*
 * Keeps one shared, lazily made DeviceManager whose selected PLC device starts as the FBs_24MR_A
 * model; every assignment to SelectDevice replaces it and raises PropertyChanged named
 * "SelectDevice".
 */
using System.ComponentModel;

namespace SolmeLin.Device
{
    /// <summary>
    /// Holds the PLC model chosen for the application and tells its listeners when it changes.
    /// </summary>
    public class DeviceManager : INotifyPropertyChanged
    {
        private static DeviceManager plcdevicemanager;

        /// <summary>
        /// The first call creates the instance, and later calls return that same one.
        /// </summary>
        public static DeviceManager GetPLCDeviceManager()
        {
            if (plcdevicemanager == null)
                plcdevicemanager = new DeviceManager();
            return plcdevicemanager;
        }

        private IPLCDevice selectdevice;

        private DeviceManager()
        {
            // The name of FBs_24MR_A does not start with "Embedded", so its device gets X and Y 0
            // to 256 plus extension ranges.
            selectdevice = new PLCDevice(PLCType.Get(EnumPLCType.FBs_24MR_A));
        }

        public IPLCDevice SelectDevice
        {
            get
            {
                return selectdevice;
            }
            set
            {
                selectdevice = value;
                // Raised even when the same device is set again.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectDevice"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
