/*
 * Int-backed CRC variant selector whose values run from CRC_16 at 0 to CRC_32C at 5.
 */
namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// CRC計算模式
    /// </summary>
    public enum Enum_CRCMode : int
    {
        CRC_16,
        CRC_12,
        CRC_8,
        CRC_CCITT,
        CRC_32,
        CRC_32C
    }
}
