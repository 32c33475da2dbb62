/*
 * Enable signal choices: AlwaysOn at 0, then X, Y and M as 1 to 3.
 */
namespace SolmeLin.Shell.Dialogs
{
    public enum Enum_DVITEnableSignal : int
    {
        AlwaysOn,

        X,

        Y,

        M
    }
}
