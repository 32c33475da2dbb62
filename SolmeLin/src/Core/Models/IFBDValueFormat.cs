namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The template of an FBD pin as the text renderers read it.
    /// </summary>
    public interface IFBDValueFormat
    {
        string Name { get; }
        Enum_FBDValueIO IO { get; }
        bool IsNameVisible { get; }
    }
}
