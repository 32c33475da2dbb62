/*
 * Carries the single action of a change to the handlers of LadderNetworkModel's Changed event.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace SolmeLin.Core.Models
{
    public class LadderNetworkChangedEventArgs : EventArgs
    {
        public LadderNetworkActions Action { get; private set; }

        public LadderNetworkChangedEventArgs(LadderNetworkActions _action)
        {
            Action = _action;
        }
    }
}
