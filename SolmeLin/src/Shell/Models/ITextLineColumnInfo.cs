namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Where the mouse is on a line of a text-line view: the line, and the ladder column under it
    /// or the expand box of a title.
    /// </summary>
    public interface ITextLineColumnInfo
    {
        ITextLineBaseInfo Line { get; }
        /// <summary>
        /// The ladder X of the cell under the mouse (counted across extension rows), -1 off the
        /// cells.
        /// </summary>
        int X { get; }
        bool IsInExpand { get; }
        bool IsInBriefExpand { get; }
    }
}
