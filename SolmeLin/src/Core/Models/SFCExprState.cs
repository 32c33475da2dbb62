namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Parse state of a node: NEW (nothing read yet), OPER (an operator read, its operand awaited),
    /// OPER_COMPLETE (finished), WAITING_OPER (an operand read, an infix operator may follow).
    /// </summary>
    public enum SFCExprState
    {
        NEW,
        OPER,
        OPER_COMPLETE,
        WAITING_OPER,
    }
}
