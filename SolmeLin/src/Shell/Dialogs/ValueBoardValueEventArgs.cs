/*
 * Handler signature for value board value events, receiving ValueBoardValueEventArgs.
 */
namespace SolmeLin.Shell.Dialogs
{
    public delegate void ValueBoardValueEventHandler(object sender, ValueBoardValueEventArgs e);
}
