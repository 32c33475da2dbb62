namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The parameter array of a pulse-output function ([PLSRParams], [PTOParams], ...).
    /// </summary>
    public interface IPLSBlockModel
    {
    }
}
