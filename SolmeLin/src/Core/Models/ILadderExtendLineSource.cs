namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The cell where a row leaves for its extension line.
    /// </summary>
    public interface ILadderExtendLineSource : ILadderUnitModel
    {
        ILadderExtendLine From { get; set; }
    }
}
