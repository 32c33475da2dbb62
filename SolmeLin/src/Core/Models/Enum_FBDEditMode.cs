namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Edit mode of an FBD network.
    /// </summary>
    public enum Enum_FBDEditMode
    {
        EM_ONLY_EDIT = 0
    }
}
