/*
 * Contract for types that hold a FuncBlock_Comment which callers can both read and replace.
 */
namespace SolmeLin.Core.Models
{
    public interface IFuncBlock_IsCommentable
    {
        FuncBlock_Comment Comment { get; set; }
    }
}
