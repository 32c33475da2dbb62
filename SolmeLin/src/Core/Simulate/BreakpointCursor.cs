namespace SolmeLin.Core.Simulate
{
    /// <summary>
    /// Marks the breakpoint a paused simulation stands on. Moving it clears the Cursor of the
    /// breakpoint it leaves and sets that of the one it reaches, so views can highlight it.
    /// </summary>
    public class BreakpointCursor
    {
        private IBreakpoint current;

        public IBreakpoint Current
        {
            get { return current; }
            set
            {
                if (current == value) return;
                IBreakpoint old = current;
                current = value;
                if (old != null && old.Cursor == this) old.Cursor = null;
                if (current != null) current.Cursor = this;
            }
        }
    }
}
