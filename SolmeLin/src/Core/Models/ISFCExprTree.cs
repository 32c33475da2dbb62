namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A node of a parsed SFC condition (SFCExprTree), as ISFCUnitModel.AssertExpression receives it.
    /// </summary>
    public interface ISFCExprTree
    {
    }
}
