/*
 * Three output kinds with implicit values 0 to 2 in declaration order.
 */
namespace SolmeLin.Core.Models
{
    public enum Enum_EPIDOutputType
    {
        Y, M, D
    }
}
