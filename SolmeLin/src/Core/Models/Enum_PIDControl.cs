/*
 * Three control modes numbered 0 to 2; the default value is the first one, PID.
 */
namespace SolmeLin.Core.Models
{
    public enum Enum_PIDControl
    {
        PID, PI, P
    }
}
