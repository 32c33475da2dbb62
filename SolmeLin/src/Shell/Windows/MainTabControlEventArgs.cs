using System;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// Posted by the main tab control when something happens to one of its tabs.
    /// </summary>
    public class MainTabControlEventArgs : EventArgs, IWindowEventArgs
    {
        private TabAction action;
        private object tab;

        public MainTabControlEventArgs(TabAction _action, object _tab)
        {
            action = _action;
            tab = _tab;
        }

        public TabAction Action { get { return action; } }
        public object Tab { get { return tab; } }
    }
}
