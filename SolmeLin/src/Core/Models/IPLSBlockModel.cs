namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The parameter array of a pulse-output function ([PLSRParams], [PTOParams], ...).
    /// </summary>
    public interface IPLSBlockModel
    {
        /// <summary>
        /// The body of the function.
        /// </summary>
        FuncBlock_Local Prototype { get; }
    }
}
