namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A value-manager entry standing for a routine argument.
    /// </summary>
    public interface IArgInfo : IValueInfo
    {
        ILadderDiagramModel Diagram { get; }
        ILadderDiagramArgument Argument { get; }
    }
}
