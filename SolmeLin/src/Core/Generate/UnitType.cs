/*
 * Three unit kinds numbered 0 to 2; OR is zero, so it is the default value.
 */
namespace SolmeLin.Core.Generate
{
    public enum UnitType
    {
        OR,
        NORMAL,
        ROOT
    }
}
