namespace SolmeLin.Device
{
    /// <summary>
    /// The operator panel a project is made for.
    /// </summary>
    public enum HMIType
    {
        None
    }
}
