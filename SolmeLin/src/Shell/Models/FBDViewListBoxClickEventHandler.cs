namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Handler signature for FBD view list box clicks, receiving FBDViewListBoxClickEventArgs.
    /// </summary>
    public delegate void FBDViewListBoxClickEventHandler(object sender, FBDViewListBoxClickEventArgs e);
}
