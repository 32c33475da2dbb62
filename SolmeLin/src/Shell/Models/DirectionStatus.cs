/*
 * Internal direction status pairing Up or Down with Dec or Inc, plus None.
 */
namespace SolmeLin.Shell.Models
{
    internal enum DirectionStatus
    {
        Up_Dec,
        Up_Inc,
        Down_Dec,
        Down_Inc,
        None,
    }
}
