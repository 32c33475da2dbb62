/*
 * Handler signature for SFC ladder events, taking an untyped sender and SFCLadderEventArgs.
 */
namespace SolmeLin.Core.Models
{
    public delegate void SFCLadderEventHandler(object sender, SFCLadderEventArgs e);
}
