namespace SolmeLin.Core.Models
{
    /// <summary>
    /// An FBD network as the text renderers read it.
    /// </summary>
    public interface IFBDNetworkModel
    {
        int ID { get; }
        string Comment { get; }
    }
}
