using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// An FBD block as the text renderers read it.
    /// </summary>
    public interface IFBDUnitModel
    {
        IFBDNetworkModel Parent { get; }
        IFBDUnitType Type { get; }
        IEnumerable<IFBDValueModel> Children { get; }
    }
}
