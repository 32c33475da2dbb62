using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The view side of the Model.View / View.Core link.
    /// </summary>
    public interface IViewModel
    {
        IModel Core { get; set; }
        IViewModel ViewParent { get; }
    }
}
