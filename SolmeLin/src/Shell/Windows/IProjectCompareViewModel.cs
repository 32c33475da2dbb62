using System.Collections.Generic;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// The project-compare window: it holds the snapshot and the differences found, and opens
    /// compare views with itself as their parent.
    /// </summary>
    public interface IProjectCompareViewModel
    {
        IEnumerable<CompareLadderPair> LadderPairs { get; }
    }
}
