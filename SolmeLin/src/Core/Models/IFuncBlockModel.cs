namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A C source file (function block) of the project.
    /// </summary>
    public interface IFuncBlockModel : IModel
    {
        string Name { get; }
    }
}
