/*
 * Handler signature for a number click, receiving NumberClickEventArgs.
 */
namespace SolmeLin.Shell.Dialogs
{
    public delegate void NumberClickEventHandler(object sender, NumberClickEventArgs e);
}
