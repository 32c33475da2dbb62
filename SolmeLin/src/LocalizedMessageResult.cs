namespace SolmeLin
{
    /// <summary>
    /// The button a user chose in one of IInteractionFacade's message boxes; the values are
    /// those of System.Windows.MessageBoxResult.
    /// </summary>
    public enum LocalizedMessageResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
