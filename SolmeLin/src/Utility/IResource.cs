namespace SolmeLin.Utility
{
    /// <summary>
    /// An item of a resource pool: the pool creates new items with Create and rebinds a recycled
    /// one to new arguments with Recreate.
    /// </summary>
    public interface IResource
    {
        int ResourceID { get; set; }
        IResource Create(params object[] args);
        void Recreate(params object[] args);
    }
}
