using System;
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One difference between a ladder diagram of the open project and its snapshot: a network and
    /// cell range on each side (Cmp/C for the snapshot), with the texts the result list shows.
    /// </summary>
    public interface ICompareLadderPair : IDisposable, INotifyPropertyChanged
    {
        int CmpNetStart { get; }
        int CmpNetEnd { get; }
        int CX1 { get; }
        int CX2 { get; }
        int CY1 { get; }
        int CY2 { get; }
        LadderDiagramModel Diagram { get; }
        int NetStart { get; set; }
        int NetEnd { get; set; }
        int X1 { get; set; }
        int X2 { get; set; }
        int Y1 { get; set; }
        int Y2 { get; set; }
        string DiagramName { get; }
        string RangeMessage { get; }
        string CmpRangeMessage { get; }
    }
}
