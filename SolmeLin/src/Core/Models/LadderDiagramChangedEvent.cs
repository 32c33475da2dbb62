/*
 * Handler signature whose sender is typed as LadderDiagramModel rather than as a plain object.
 */
namespace SolmeLin.Core.Models
{
    public delegate void LadderDiagramChangedEventHandler(LadderDiagramModel sender, LadderDiagramChangedEventArgs e);
}
