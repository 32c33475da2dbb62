namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The cell where an extension line returns.
    /// </summary>
    public interface ILadderExtendLineTarget : ILadderUnitModel
    {
        ILadderExtendLine From { get; set; }
    }
}
