/*
 * Records one difference found between a ModbusModel and its CompareModbusModel copy. It holds an
 * index range into each side's Children and a flag naming which field differs. The constructor
 * stores its arguments without checking them. Message and CmpMessage render the same difference
 * for the original side and for the compared side, and they read their text from the referenced
 * models when they are called.
 */
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    public class CompareModbusPair : ICompareModbusPair
    {
        /// <summary>
        /// These are bit values, and All is 31, which is 1+2+4+8+16. Message and CmpMessage match
        /// only the exact values, so a combined flag such as 3 (SlaveID|HandleCode) falls to
        /// default and gives an empty string.
        /// </summary>
        public enum DiffFlags { Null = 0, SlaveID = 1, HandleCode = 2, SlaveRegister = 4, SlaveCount = 8, MasteRegister = 16, All = 31 }
        private bool isdisposed;
        private ModbusModel core;
        private CompareModbusModel cmpcore;
        private int start;
        private int end;
        private int cmpstart;
        private int cmpend;
        private DiffFlags diffflag;

        /// <summary>
        /// When no flag is passed it defaults to All, which makes the pair describe index ranges
        /// and not a single field.
        /// </summary>
        public CompareModbusPair(ModbusModel _core, int _start, int _end, CompareModbusModel _cmpcore, int _cmpstart, int _cmpend, DiffFlags _diffflag = DiffFlags.All)
        {
            core = _core;
            start = _start;
            end = _end;
            cmpcore = _cmpcore;
            cmpstart = _cmpstart;
            cmpend = _cmpend;
            diffflag = _diffflag;
        }

        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        /// <summary>
        /// ModbusName and the single-field messages dereference core and cmpcore, so they need to
        /// be read before Dispose.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            core = null;
            cmpcore = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ModbusModel Core
        {
            get { return core; }
        }

        public CompareModbusModel CmpCore
        {
            get { return cmpcore; }
        }

        public int Start
        {
            get { return start; }
        }
        public int End
        {
            get { return end; }
        }
        public int CmpStart
        {
            get { return cmpstart; }
        }
        public int CmpEnd
        {
            get { return cmpend; }
        }
        public DiffFlags DiffFlag
        {
            get { return diffflag; }
        }

        public string ModbusName
        {
            get { return core.Name; }
        }

        /// <summary>
        /// A single-field flag uses start as an index into core.Children and ignores end, so start
        /// must be a valid index. For example, start 4 with SlaveCount gives "4:" followed by the
        /// resource label and then that item's SlaveCount.
        /// </summary>
        public string Message
        {
            get {
                switch (diffflag)
                {
                    case DiffFlags.SlaveID:
                        return string.Format("{0}:{1}:{2}", start, Properties.Resources.Modbus_Slave_Station_Number, core.Children[start].SlaveID);
                    case DiffFlags.HandleCode:
                        return string.Format("{0}:{1}:{2}", start, Properties.Resources.Modbus_Function_Code, core.Children[start].HandleCode);
                    case DiffFlags.SlaveRegister:
                        return string.Format("{0}:{1}:{2}", start, Properties.Resources.Modbus_Slave_Register, core.Children[start].SlaveRegister);
                    case DiffFlags.SlaveCount:
                        return string.Format("{0}:{1}:{2}", start, Properties.Resources.Modbus_Slave_Length, core.Children[start].SlaveCount);
                    case DiffFlags.MasteRegister:
                        return string.Format("{0}:{1}:{2}", start, Properties.Resources.Modbus_Master_Register, core.Children[start].MasteRegister);
                    case DiffFlags.All:
                        // Start greater than end gives an empty string. For example, 5 and 4 give
                        // "", while 2 and 6 give "2~6".
                        if (start > end)
                            return string.Empty;
                        return string.Format("{0}~{1}", start, end);
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// This mirrors Message, but uses cmpstart, cmpend and cmpcore's CompareModbusItem
        /// children, so HandleCode comes from the copy's own index lookup.
        /// </summary>
        public string CmpMessage
        {
            get {

                switch (diffflag)
                {
                    case DiffFlags.SlaveID:
                        return string.Format("{0}:{1}:{2}", cmpstart, Properties.Resources.Modbus_Slave_Station_Number, cmpcore.Children[cmpstart].SlaveID);
                    case DiffFlags.HandleCode:
                        return string.Format("{0}:{1}:{2}", cmpstart, Properties.Resources.Modbus_Function_Code, cmpcore.Children[cmpstart].HandleCode);
                    case DiffFlags.SlaveRegister:
                        return string.Format("{0}:{1}:{2}", cmpstart, Properties.Resources.Modbus_Slave_Register, cmpcore.Children[cmpstart].SlaveRegister);
                    case DiffFlags.SlaveCount:
                        return string.Format("{0}:{1}:{2}", cmpstart, Properties.Resources.Modbus_Slave_Length, cmpcore.Children[cmpstart].SlaveCount);
                    case DiffFlags.MasteRegister:
                        return string.Format("{0}:{1}:{2}", cmpstart, Properties.Resources.Modbus_Master_Register, cmpcore.Children[cmpstart].MasteRegister);
                    case DiffFlags.All:
                        if (cmpstart > cmpend)
                            return string.Empty;
                        return string.Format("{0}~{1}", cmpstart, cmpend);
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
