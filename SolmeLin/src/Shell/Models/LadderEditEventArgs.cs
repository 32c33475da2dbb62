using System;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Arguments of LadderEditEventHandler.
    /// </summary>
    public class LadderEditEventArgs : EventArgs
    {
    }
}
