namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A parsed SFC condition (SFCExpression), as ISFCUnitModel.AssertExpression receives it.
    /// </summary>
    public interface ISFCExpression
    {
    }
}
