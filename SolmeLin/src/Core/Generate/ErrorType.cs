/*
 * default(ErrorType) is Open, not None, because None is numbered 9 and Undefined 10.
 */
namespace SolmeLin.Core.Generate
{
    public enum ErrorType
    {
        Open,
        Short,
        SelfLoop,
        HybridLink,
        InstPair,
        Special,
        Empty,
        Modbus_Table_Error,
        Insts_Error,
        None,
        Undefined
    }
}
