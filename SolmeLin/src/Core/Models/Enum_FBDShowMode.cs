using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// How an FBD diagram is shown: the naming style of the pins (under Mask), the comment rows
    /// and the label table of each network.
    /// </summary>
    [Flags]
    public enum Enum_FBDShowMode
    {
        SM_NULL = 0,
        Real = 0,
        Name = 1,
        Alias = 2,
        NameAndAlias = 3,
        Mask = 3,
        SM_COMMENT = 4,
        TABLE = 8
    }
}
