namespace SolmeLin.Core.Models
{
    /// <summary>
    /// None is zero, so it is the default value.
    /// </summary>
    public enum Enum_EPIDSelfAdjustStatus
    {
        None,
        Self
    }
}
