using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One row of a network: its line comment, unit comments and extension lines.
    /// </summary>
    public interface ILadderRowModel
    {
        ILadderNetworkModel Parent { get; }
        ILadderLineComment LineCmt { get; set; }
        IEnumerable<ILadderUnitComment> UnitCmts { get; }
        IEnumerable<ILadderExtendLine> ExLines { get; }
    }
}
