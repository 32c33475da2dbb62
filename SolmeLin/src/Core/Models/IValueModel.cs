namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Read-only view of one operand, as drawn in the text-line views.
    /// </summary>
    public interface IValueModel : IModel
    {
        bool IsLocal { get; }
        int Offset { get; }
        string Text { get; }
        string ShowText { get; }
        string Comment { get; }
        string FormatName { get; }
        bool IsConstTime { get; }
        bool IsChild { get; }
        object Value { get; }
        IValueStore Store { get; }
        IValueManager ValueManager { get; }
    }
}
