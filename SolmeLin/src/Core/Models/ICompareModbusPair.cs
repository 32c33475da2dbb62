using System;
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One difference between a Modbus table and its snapshot: a row range, or one field of one
    /// row, on each side.
    /// </summary>
    public interface ICompareModbusPair : IDisposable, INotifyPropertyChanged
    {
        string ModbusName { get; }
        int Start { get; }
        int End { get; }
        int CmpStart { get; }
        int CmpEnd { get; }
        string Message { get; }
        string CmpMessage { get; }
    }
}
