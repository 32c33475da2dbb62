/*
 * Each option has its own bit, so Inverse|Immediate is 9 and None is zero.
 */
namespace SolmeLin.Core.Generate
{
    public enum FBDLogicalConvertFlag
    {
        None = 0,
        Inverse = 1,
        PulseUp = 1 << 1,
        PulseDown = 1 << 2,
        Immediate = 1 << 3
    }
}
