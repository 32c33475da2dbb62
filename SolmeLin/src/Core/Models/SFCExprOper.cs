namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The operators of an SFC condition. The numbers index SFCExprOperInfo.Infos, and 0 means no
    /// operator. The table and the parser name them differently, so each operator has both names;
    /// IM (immediate read) is the prefix row of Point.
    /// </summary>
    public enum SFCExprOper
    {
        End = 0, NONE = 0,
        Not = 1, NOT = 1,
        And = 2, AND = 2,
        Or = 3, OR = 3,
        Xor = 4, XOR = 4,
        MEP = 5,
        MEF = 6,
        Plus = 7, ADD = 7,
        Minus = 8, SUB = 8,
        Times = 9, MUL = 9,
        Divide = 10, DIV = 10,
        Point = 11, IM = 11,
        LS = 12, SMALL = 12,
        GT = 13, GREATER = 13,
        EQ = 14, EQUAL = 14,
        GE = 15, GREATER_EQUAL = 15,
        LE = 16, SMALL_EQUAL = 16,
        NE = 17, NOT_EQUAL = 17,
    }
}
