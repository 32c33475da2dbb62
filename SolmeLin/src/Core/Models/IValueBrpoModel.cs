namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project's table of value breakpoints.
    /// </summary>
    public interface IValueBrpoModel
    {
        bool IsModified { get; set; }
    }
}
