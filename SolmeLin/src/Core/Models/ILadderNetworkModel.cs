/*
 * Lets the text-line views walk a rung cell by cell and row by row, and read its header texts,
 * whether it is masked or expanded, and the ladder and comment modes it follows.
 */
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A network (rung) as the text-line views read it.
    /// </summary>
    public interface ILadderNetworkModel : IModel
    {
        ILadderUnitModel GetChild(int x, int y);
        ILadderUnitModel GetVLine(int x, int y);
        ILadderRowModel GetRow(int y);
        int ID { get; }
        string Brief { get; }
        string Description { get; }
        int RowCount { get; }
        bool IsMasked { get; }
        bool IsExpand { get; set; }
        bool IsBriefExpand { get; set; }
        LadderModes LadderMode { get; }
        bool IsCommentMode { get; }
        bool IsDisposed { get; }
        ITextLineNetworkInfo TextInfo { get; }
    }
}
