namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A step sequence (STL ... STLE), made of the STLRange objects that name it as parent.
    /// </summary>
    public class STLSequence
    {
    }
}
