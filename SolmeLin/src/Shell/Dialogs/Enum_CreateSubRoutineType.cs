/*
 * Chooses whether a new subroutine is Ladder (0) or FBD (1).
 */
namespace SolmeLin.Shell.Dialogs
{
    public enum Enum_CreateSubRoutineType : int
    {
        Ladder,

        FBD
    }
}
