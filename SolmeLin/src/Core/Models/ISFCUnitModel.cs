namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A unit of an SFC chart, which judges the conditions parsed over it.
    /// </summary>
    public interface ISFCUnitModel : IModel
    {
        /// <summary>
        /// Null when the parsed expression suits this unit, else the message to report.
        /// </summary>
        string AssertExpression(ISFCExpression expr, ISFCExprTree tree);
    }
}
