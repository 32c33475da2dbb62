namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Text-view data of one ladder row.
    /// </summary>
    public interface ITextLineLineInfo
    {
    }
}
