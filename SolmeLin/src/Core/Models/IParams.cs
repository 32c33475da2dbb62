namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A block of project parameters.
    /// </summary>
    public interface IParams
    {
    }
}
