namespace SolmeLin.Core.Models
{
    /// <summary>
    /// An FBD program as the text renderers read it.
    /// </summary>
    public interface IFBDDiagramModel
    {
        string Comment { get; }
    }
}
