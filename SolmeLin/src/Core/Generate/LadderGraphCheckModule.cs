using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// Helpers of the ladder graph searches.
    /// </summary>
    public static class LadderGraphCheckModule
    {
        /// <summary>
        /// Clears the search mark of every unit and vertical line of the network.
        /// </summary>
        public static void ClearSearchedFlag(LadderNetworkModel network)
        {
            foreach (LadderUnitModel unit in network.Children)
                unit.IsSearched = false;
            foreach (LadderUnitModel vline in network.VLines)
                vline.IsSearched = false;
        }
    }
}
