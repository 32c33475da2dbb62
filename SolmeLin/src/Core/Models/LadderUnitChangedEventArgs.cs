using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Carries which action changed a ladder unit to LadderUnitChangedEventHandler listeners.
    /// </summary>
    public class LadderUnitChangedEventArgs : EventArgs
    {
        private LadderUnitAction action;

        public LadderUnitAction Action { get { return action; } }

        public LadderUnitChangedEventArgs(LadderUnitAction _action)
        {
            action = _action;
        }
    }
}
