using System;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// Arguments of RangeChangedEvent.
    /// </summary>
    public class RangeChangedEventArgs : EventArgs
    {
    }
}
