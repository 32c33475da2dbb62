namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// What happened to a tab of the main tab control.
    /// </summary>
    public enum TabAction
    {
        /// <summary>
        /// The tab being edited changed.
        /// </summary>
        EditChanged,
    }
}
