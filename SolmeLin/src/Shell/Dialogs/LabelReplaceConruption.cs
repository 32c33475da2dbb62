/*
 * Replacement mode choice: none, by label, or by address.
 */
namespace SolmeLin.Shell.Dialogs
{
    public enum LabelReplaceConruption
    {
        None,
        Label,
        Address
    }
}
