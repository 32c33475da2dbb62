/*
 * Internal four-way direction: Left, Right, Up and Down.
 */
namespace SolmeLin.Shell.Models
{
    internal enum Direction
    {
        Left,
        Right,
        Up,
        Down,
    }
}
