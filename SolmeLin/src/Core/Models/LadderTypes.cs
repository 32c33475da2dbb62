namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Kind of program block; the values are the item indexes of the type combo boxes. Main is the
    /// plain ladder diagram.
    /// </summary>
    public enum LadderTypes
    {
        Main,
        FBD,
        SFC,
    }
}
