using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// A tab of the main tab control that edits a ladder diagram.
    /// </summary>
    public interface IMainTabDiagramItem
    {
        ILadderDiagramModel Diagram { get; }
    }
}
