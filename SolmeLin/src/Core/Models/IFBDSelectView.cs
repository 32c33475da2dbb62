namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A view that draws the FBD selection, as the selection model reaches it.
    /// </summary>
    public interface IFBDSelectView
    {
        void Update();
    }
}
