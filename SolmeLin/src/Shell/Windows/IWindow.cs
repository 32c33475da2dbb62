namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// A window of the shell that broadcasts its events; the façade re-raises them as
    /// PostIWindowEvent.
    /// </summary>
    public interface IWindow
    {
        event IWindowEventHandler Post;
    }
}
