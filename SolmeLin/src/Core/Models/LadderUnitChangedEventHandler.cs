/*
 * Handler signature receiving the changed ladder unit and its LadderUnitChangedEventArgs.
 */
namespace SolmeLin.Core.Models
{
    public delegate void LadderUnitChangedEventHandler(LadderUnitModel sender, LadderUnitChangedEventArgs e);
}
