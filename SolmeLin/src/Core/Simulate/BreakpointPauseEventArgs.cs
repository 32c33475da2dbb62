/*
 * Event data holding the breakpoint cursor of a paused simulation, with the breakpoint read
 * through the cursor's Current.
 */
using System;

namespace SolmeLin.Core.Simulate
{
    /// <summary>
    /// The breakpoint a simulation has paused on.
    /// </summary>
    public class BreakpointPauseEventArgs : EventArgs
    {
        private BreakpointCursor cursor;

        public BreakpointPauseEventArgs(BreakpointCursor _cursor)
        {
            cursor = _cursor;
        }

        public BreakpointCursor Cursor
        {
            get { return cursor; }
        }

        public IBreakpoint Breakpoint
        {
            // Yields null instead of throwing when the args were built with a null cursor.
            get { return cursor?.Current; }
        }
    }
}
