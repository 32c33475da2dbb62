/*
 * Three modification states: Modified, Saved, or None.
 */
namespace SolmeLin.Core.Models
{
    public enum ModifyStatus
    {
        Modified,
        Saved,
        None
    }
}
