namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Special role of a routine argument; a special argument is passed as int16_t.
    /// </summary>
    public enum ArgumentSpecials
    {
        None = 0,
    }
}
