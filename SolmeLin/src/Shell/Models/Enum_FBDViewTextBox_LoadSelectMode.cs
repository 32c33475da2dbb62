/*
 * Text box load behavior: select all, or place the caret first or last.
 */
namespace SolmeLin.Shell.Models
{
    public enum Enum_FBDViewTextBox_LoadSelectMode
    {
        SelectAll,
        CaretFirst,
        CaretLast
    }
}
