namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The single-cell cursor of a ladder diagram view.
    /// </summary>
    public interface ISelectRectCore
    {
    }
}
