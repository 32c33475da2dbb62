namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The multi-cell selection of a ladder diagram view.
    /// </summary>
    public interface ISelectAreaCore
    {
    }
}
