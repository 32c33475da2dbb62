/*
 * Breakpoint contract with an address, enable and active flags, a cursor and property-change
 * notification.
 */
using System.ComponentModel;

namespace SolmeLin.Core.Simulate
{
    public interface IBreakpoint : INotifyPropertyChanged
    {
        int Address { get; set; }
        bool IsEnable { get; set; }
        bool IsActive { get; set; }
        BreakpointCursor Cursor { get; set; }
    }
}
