namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The instruction-list twin of a ladder diagram.
    /// </summary>
    public interface IInstructionDiagramModel
    {
    }
}
