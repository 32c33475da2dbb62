/*
 * Contract exposing a read-only Name string, whose value each implementing type decides for
 * itself.
 */
namespace SolmeLin.Core.Models
{
    public interface IFuncBlock_Type
    {
        string Name { get; }
    }
}
