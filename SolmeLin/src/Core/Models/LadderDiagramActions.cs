/*
 * Three change kinds, INSERT, REMOVE and UPDATE, with implicit values 0 to 2.
 */
namespace SolmeLin.Core.Models
{
    public enum LadderDiagramActions
    {
        INSERT, REMOVE, UPDATE
    }
}
