/*
 * Handler signature for value board text events, receiving ValueBoardTextEventArgs.
 */
namespace SolmeLin.Shell.Dialogs
{
    public delegate void ValueBoardTextEventHandler(object sender, ValueBoardTextEventArgs e);
}
