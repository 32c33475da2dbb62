namespace SolmeLin.Core.Models
{
    /// <summary>
    /// PID modes, the values of EPIDItem.PIDMode and the indices of EPIDItem.PIDModes; Suitilize
    /// is offered for trigger outputs only.
    /// </summary>
    public enum Enum_EPIDMode
    {
        Custom = 0,
        Handle = 1,
        Suitilize = 2
    }
}
