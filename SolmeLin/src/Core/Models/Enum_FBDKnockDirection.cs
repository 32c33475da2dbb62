/*
 * Directions use separate bits (1, 2, 4, 8), so they can be OR-ed together, with zero meaning
 * none.
 */
namespace SolmeLin.Core.Models
{
    public enum Enum_FBDKnockDirection
    {
        None = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8
    }
}
