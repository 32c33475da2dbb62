namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A view of a ladder diagram with a cursor and a selection.
    /// </summary>
    public interface ILadderDiagramViewModel : IViewModel
    {
        ISelectRectCore SelectRect { get; }
        ISelectAreaCore SelectArea { get; }
    }
}
