/*
 * Holds the input filter settings of the project properties, raising PropertyChanged whenever a
 * property is set, and moves the five values to and from a binary stream in one fixed order. Save
 * and Load must stay in step, so a field added to one must be added to the other at the same
 * place.
 */
using System.ComponentModel;
using System.IO;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The input filter page of the project properties: Mode 0 filters nothing, 1 filters every
    /// input with Time (ms), 2 filters the inputs up to the one at InputIndex; a hardware filter
    /// can be put on the input at HardwareIndex.
    /// </summary>
    public class FilterParams : IParams, INotifyPropertyChanged
    {
        private ProjectPropertyParams parent;
        private int mode;
        private int time;
        private int inputindex;
        private bool ishardware;
        private int hardwareindex;

        public FilterParams(ProjectPropertyParams _parent)
        {
            parent = _parent;
        }

        public ProjectPropertyParams Parent { get { return parent; } }
        public int Mode { get { return mode; } set { mode = value; InvokePropertyChanged("Mode"); } }
        public int Time { get { return time; } set { time = value; InvokePropertyChanged("Time"); } }
        public int InputIndex { get { return inputindex; } set { inputindex = value; InvokePropertyChanged("InputIndex"); } }
        public bool IsHardware { get { return ishardware; } set { ishardware = value; InvokePropertyChanged("IsHardware"); } }
        public int HardwareIndex { get { return hardwareindex; } set { hardwareindex = value; InvokePropertyChanged("HardwareIndex"); } }

        /// <summary>
        /// Writes 17 bytes: Int32 mode, time and input index, a one-byte bool, then the Int32
        /// hardware index.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(mode);
            writer.Write(time);
            writer.Write(inputindex);
            writer.Write(ishardware);
            writer.Write(hardwareindex);
        }

        /// <summary>
        /// Reading through the properties raises one PropertyChanged per field; a stream that ends
        /// early throws after the earlier fields have already changed.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            Mode = reader.ReadInt32();
            Time = reader.ReadInt32();
            InputIndex = reader.ReadInt32();
            IsHardware = reader.ReadBoolean();
            HardwareIndex = reader.ReadInt32();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(string propertyname)
        {
            // With no subscribers the handler is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
