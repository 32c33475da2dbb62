namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A catalogue entry of FBD block types as the text renderers read it.
    /// </summary>
    public interface IFBDUnitType
    {
        string Name { get; }
    }
}
