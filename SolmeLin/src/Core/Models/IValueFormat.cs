namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Describes one kind of operand; implemented by ValueFormat.
    /// </summary>
    public interface IValueFormat
    {
        string Name { get; }
    }
}
