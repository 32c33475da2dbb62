namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The address a value info stands for, built from a base and an offset.
    /// </summary>
    public interface IValuePrototype : IValueModel
    {
        string OriginText { get; }
    }
}
