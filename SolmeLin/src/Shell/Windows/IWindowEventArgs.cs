namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// The data of an event a shell window posts.
    /// </summary>
    public interface IWindowEventArgs
    {
    }
}
