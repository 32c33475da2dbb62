namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A C function of the project that the ladder can call.
    /// </summary>
    public interface IFuncModel
    {
        string Name { get; }
    }
}
