namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Handler signature for ladder edit events, receiving LadderEditEventArgs.
    /// </summary>
    public delegate void LadderEditEventHandler(object sender, LadderEditEventArgs e);
}
