namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The live value of one address read as one type.
    /// </summary>
    public interface IValueStore
    {
        IValueInfo Parent { get; }
        string ShowValue { get; }
    }
}
