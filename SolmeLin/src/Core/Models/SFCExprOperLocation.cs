using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Where an operator stands: Left of its operand (prefix) or Right of one, between two (infix).
    /// A flag set in SFCExprOperInfo.SupportLocations, a single place in SFCExprTree.OpLoc.
    /// </summary>
    [Flags]
    public enum SFCExprOperLocation
    {
        None = 0,
        Left = 1,
        Right = 2,
        PREFIX = Left,
        INFIX = Right,
    }
}
