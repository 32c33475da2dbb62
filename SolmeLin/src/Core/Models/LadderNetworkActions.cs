/*
 * Same three members as LadderDiagramActions, but a separate type, so converting between them
 * needs an explicit cast.
 */
namespace SolmeLin.Core.Models
{
    public enum LadderNetworkActions
    {
        INSERT, REMOVE, UPDATE
    }
}
