namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project's value-line (trend) model.
    /// </summary>
    public interface IValueLineModel : IModel
    {
    }
}
