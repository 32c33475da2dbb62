/*
 * Contract for types that expose a readable and settable FuncBlock_Local through their Block
 * property.
 */
namespace SolmeLin.Core.Models
{
    public interface IFuncBlock_Header
    {
        FuncBlock_Local Block { get; set; }
    }
}
