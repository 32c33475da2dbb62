/*
 * Delegate for listeners notified when a ladder network model changes.
 */
namespace SolmeLin.Core.Models
{
    public delegate void LadderNetworkChangedEventHandler(LadderNetworkModel sender, LadderNetworkChangedEventArgs e);
}
