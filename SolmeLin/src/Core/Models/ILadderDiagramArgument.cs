namespace SolmeLin.Core.Models
{
    /// <summary>
    /// An argument of a routine.
    /// </summary>
    public interface ILadderDiagramArgument
    {
        string Name { get; }
        string Comment { get; }
        ValueModel.Types ValueType { get; }
        IOAccessables IOAccessable { get; }
    }
}
