namespace SolmeLin.Global
{
    /// <summary>
    /// Indexes of icons in the toolbar icon strip that IInteractionFacade.CreateIcon cuts from;
    /// callers may also pass an index as a plain number.
    /// </summary>
    public static class ToolbarItems
    {
        public const int Cut = 8;
        public const int Copy = 9;
        public const int Paste = 10;
        public const int Delete = 11;
        public const int RowInsert = 20;
        public const int RowDelete = 21;
        public const int ColInsert = 22;
        public const int ColDelete = 23;
    }
}
