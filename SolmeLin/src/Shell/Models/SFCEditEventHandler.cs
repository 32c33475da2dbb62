namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Handler signature for SFC edit events, receiving SFCEditEventArgs.
    /// </summary>
    public delegate void SFCEditEventHandler(object sender, SFCEditEventArgs e);
}
