namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Working mode of an FBD diagram: editing, or monitoring with live values (which also shows
    /// the current-value column of the label table). The other names are aliases used by the files.
    /// </summary>
    public enum Enum_FBDLadderMode
    {
        LM_NULL = 0,
        HORIZONTAL = 1,
        FBD = HORIZONTAL,
        MONITOR = 2,
        VERTICAL = MONITOR,
        FBD_ONLY = MONITOR,
        LadderMode = MONITOR
    }
}
