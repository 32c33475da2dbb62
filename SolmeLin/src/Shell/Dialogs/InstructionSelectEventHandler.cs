/*
 * Handler signature for instruction selection, receiving InstructionSelectEventArgs.
 */
namespace SolmeLin.Shell.Dialogs
{
    public delegate void InstructionSelectEventHandler(object sender, InstructionSelectEventArgs e);
}
