using System;
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One difference between the code of a function block and its snapshot: an offset range on
    /// each side, shown as code excerpts.
    /// </summary>
    public interface ICompareTextPair : IDisposable, INotifyPropertyChanged
    {
        string FuncBlockName { get; }
        int Start { get; set; }
        int End { get; set; }
        int CmpStart { get; set; }
        int CmpEnd { get; set; }
        string Message { get; }
        string CmpMessage { get; }
    }
}
