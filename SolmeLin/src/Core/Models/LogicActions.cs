/*
 * Enumerates three logic actions: OR, AND and REPLACE.
 */
namespace SolmeLin.Core.Models
{
    public enum LogicActions
    {
        OR,
        AND,
        REPLACE,
    }
}
