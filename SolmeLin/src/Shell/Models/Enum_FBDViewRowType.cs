/*
 * Row kinds in an FBD view: diagram comment, network comment, unit or table.
 */
namespace SolmeLin.Shell.Models
{
    public enum Enum_FBDViewRowType
    {
        DiagramComment,
        NetworkComment,
        Unit,
        Table,
    }
}
