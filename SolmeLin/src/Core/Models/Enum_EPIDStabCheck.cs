/*
 * Two choices: Auto is zero and so the default, and User is one.
 */
namespace SolmeLin.Core.Models
{
    public enum Enum_EPIDStabCheck
    {
        Auto,
        User
    }
}
