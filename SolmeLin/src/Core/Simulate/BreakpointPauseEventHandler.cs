/*
 * Handler signature for a simulation pausing at a breakpoint, receiving BreakpointPauseEventArgs.
 */
namespace SolmeLin.Core.Simulate
{
    public delegate void BreakpointPauseEventHandler(object sender, BreakpointPauseEventArgs e);
}
