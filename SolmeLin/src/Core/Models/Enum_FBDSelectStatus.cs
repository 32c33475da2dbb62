namespace SolmeLin.Core.Models
{
    /// <summary>
    /// What the FBD selection holds. The selection model and its view name the states
    /// differently; the view's names are aliases.
    /// </summary>
    public enum Enum_FBDSelectStatus
    {
        IDLE = 0,
        SELECT_NULL = IDLE,
        SINGLE = 1,
        SELECT = SINGLE,
        MULTIPLE = 2,
        AREA_IN_OUT = MULTIPLE,
        CROSS = 3,
        NETWORK = CROSS,
        TABLE = 4,
        SELECT_EX = TABLE,
        MULTLABEL = 5,
        AREA_IN = MULTLABEL,
        MOVELINE = 6,
        CLICK_MOVE_IN = MOVELINE,
        CLICK_MOVE_OUT = 7
    }
}
