namespace SolmeLin.Core.Models
{
    /// <summary>
    /// None is zero, so it is the default value. Complete, Failed and Running name the states of
    /// the self-tuning word (EPIDItem.SelfSt); IsSeEn reads 1 as the value it sets, Failed, so
    /// Complete and Failed share the numbers of None and Self.
    /// </summary>
    public enum Enum_EPIDSelfAdjustStatus
    {
        None,
        Self,
        Complete = 0,
        Failed = 1,
        Running = 2
    }
}
