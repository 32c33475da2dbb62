using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A row continued on extension cells: its units, vertical lines and target.
    /// </summary>
    public interface ILadderExtendLine
    {
        IEnumerable<ILadderUnitModel> Exs { get; }
        IEnumerable<ILadderUnitModel> Exvs { get; }
        ILadderExtendLineTarget To { get; }
    }
}
