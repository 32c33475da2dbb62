/*
 * Three graph error kinds numbered 0 to 2, with GraphOpen as the default value.
 */
namespace SolmeLin.Core.Generate
{
    public enum Enum_FBDLogicalGraphError
    {
        GraphOpen,
        GraphShort,
        GraphFusion
    }
}
