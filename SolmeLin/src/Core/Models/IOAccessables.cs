namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Access of a routine argument. Each value indexes its text in
    /// LadderDiagramArgument.IOAccessables_S and is saved as a byte; a read-only argument is an
    /// input of the routine, so Input names R.
    /// None marks an argument without IO access, reached by its C variable.
    /// </summary>
    public enum IOAccessables
    {
        R = 0,
        Input = 0,
        W = 1,
        RW = 2,
        None = 3,
        RetentiveInput = 4,
    }
}
