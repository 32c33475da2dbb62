namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The result types of an SFC expression, as ValueModel types.
    /// </summary>
    public static class ExprResultTypes
    {
        public const ValueModel.Types BOOL = ValueModel.Types.BOOL;
    }
}
