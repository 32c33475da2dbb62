/*
 * Carries the LadderDiagramActions value for a ladder diagram change event; the value is fixed at
 * construction.
 */
using System;

namespace SolmeLin.Core.Models
{
    public class LadderDiagramChangedEventArgs : EventArgs
    {
        private LadderDiagramActions action;

        public LadderDiagramActions Action { get { return action; } }
        public LadderDiagramChangedEventArgs(LadderDiagramActions _action)
        {
            action = _action;
        }
    }
}
