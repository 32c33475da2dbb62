namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One polyline (interpolation) system of the project.
    /// </summary>
    public interface IPolylineSystemModel : IModel
    {
    }
}
