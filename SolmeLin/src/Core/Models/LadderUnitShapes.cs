namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Drawing shape of a unit in the text-line views: IN contacts, OUTPUT_RECT boxes, Triangle
    /// marks on the wire, UNIT_EXTEND cells of an extended line; NULL for the rest.
    /// </summary>
    public enum LadderUnitShapes
    {
        NULL, IN, OUTPUT_RECT, Triangle, UNIT_EXTEND
    }
}
