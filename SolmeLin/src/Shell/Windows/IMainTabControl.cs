namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// The main tab control holding the open editors.
    /// </summary>
    public interface IMainTabControl : IWindow
    {
    }
}
