namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project's pulse/monitor chart.
    /// </summary>
    public interface IMonitorDiagramModel : IModel
    {
    }
}
