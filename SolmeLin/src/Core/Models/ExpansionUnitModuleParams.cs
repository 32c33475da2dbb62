/*
 * Holds one expansion unit's fitted flag, input-filter flag and filter time, and each setter
 * raises PropertyChanged even when the value does not change. Save and Load keep the same field
 * order: bool, bool, Int32.
 */
using System.ComponentModel;
using System.IO;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One expansion unit: whether it is fitted, whether its inputs are filtered, and with what
    /// time (ms).
    /// </summary>
    public class ExpansionUnitModuleParams : IParams, INotifyPropertyChanged
    {
        private bool isenabled;
        private bool isfilterused;
        private int filtertime;

        public bool IsEnabled { get { return isenabled; } set { isenabled = value; InvokePropertyChanged("IsEnabled"); } }
        public bool IsFilterUsed { get { return isfilterused; } set { isfilterused = value; InvokePropertyChanged("IsFilterUsed"); } }
        public int FilterTime { get { return filtertime; } set { filtertime = value; InvokePropertyChanged("FilterTime"); } }

        public void Save(BinaryWriter writer)
        {
            writer.Write(isenabled);
            writer.Write(isfilterused);
            // Each record is 6 bytes, since BinaryWriter writes a bool as one byte and an int as
            // four.
            writer.Write(filtertime);
        }

        public void Load(BinaryReader reader)
        {
            // Reading through the setters rather than the fields notifies listeners of each loaded
            // value.
            IsEnabled = reader.ReadBoolean();
            IsFilterUsed = reader.ReadBoolean();
            FilterTime = reader.ReadInt32();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
