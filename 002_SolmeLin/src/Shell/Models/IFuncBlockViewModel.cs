namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A code view of a function block: the editor, or the read-only view of a comparison.
    /// </summary>
    public interface IFuncBlockViewModel : IViewModel
    {
    }
}
