namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project property pages.
    /// </summary>
    public interface IProjectPropertyParams : IParams
    {
        IOtherParams Other { get; }
    }
}
