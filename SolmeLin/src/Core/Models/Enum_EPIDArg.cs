/*
 * Nineteen argument names with implicit values 0 through 18 in declaration order, so reordering
 * members changes their numbers.
 */
namespace SolmeLin.Core.Models
{
    public enum Enum_EPIDArg
    {
        TS,
        KP,
        TI,
        CI,
        TD,
        CD,
        DZ,
        V1,
        V0,
        PIDConfig,
        CalcVolume,
        CalcRange,
        ErrorCode,
        PIDMode,
        AdjustStatus,
        Res0,
        SeSt,
        SeNp,
        Res1,
    }
}
