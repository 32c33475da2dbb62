/*
 * The signature of IWindow.Post: the posting window and the event's data.
 */
namespace SolmeLin.Shell.Windows
{
    public delegate void IWindowEventHandler(IWindow sender, IWindowEventArgs e);
}
