namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Shape of an FBD block: a horizontal or vertical wire, a box with its pins on the left and
    /// right edges, or a contact/coil that shows its operand inside and links by EN/ENO on its
    /// second row. The other names are aliases used by the files.
    /// </summary>
    public enum Enum_FBDUnitShape
    {
        HLINE = 0,
        WIRE = HLINE,
        NORMAL_RECT = HLINE,
        VLINE = 1,
        VERTICAL_WIRE = VLINE,
        RECT = 2,
        PLAIN = RECT,
        H_RECT = RECT,
        Custom = RECT,
        RECT2IO = 3,
        INPUT = RECT2IO,
        V_RECT = RECT2IO,
        Switch = RECT2IO,
        Block = RECT2IO
    }
}
