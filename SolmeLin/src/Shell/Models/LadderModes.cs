namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Editor mode of a diagram, network or unit. Several generations of the code name the same
    /// mode differently, so those names are aliases of one value: Edit, EDIT, Editing, LD_EDIT and
    /// Design; Monitoring, LD_MONITOR and RUN_MONITOR.
    /// </summary>
    public enum LadderModes
    {
        Edit = 0,
        EDIT = 0,
        Editing = 0,
        LD_EDIT = 0,
        Design = 0,
        Simulating = 1,
        Monitoring = 2,
        LD_MONITOR = 2,
        RUN_MONITOR = 2,
        Testing = 3,
        COMPARE = 4,
        Network = 5,
        STATE_JUMP = 6,
        SUBR = 7,
    }
}
