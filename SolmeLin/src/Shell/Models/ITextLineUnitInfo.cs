namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Text-view data attached to a ladder unit.
    /// </summary>
    public interface ITextLineUnitInfo
    {
    }
}
