/*
 * Gives the text-line views one cell of a rung: its operands in order, with stepping to the next
 * or previous one, its kind, shape, instruction name and position, its edge and use flags, its
 * modes, and the text view bound to it.
 */
using System.Collections.Generic;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A unit of a ladder network as the text-line views read it.
    /// </summary>
    public interface ILadderUnitModel : IModel
    {
        IEnumerable<IValueModel> Children { get; }
        IValueModel GetChild(int id);
        IValueModel GetNext(IValueModel vmodel);
        IValueModel GetPrev(IValueModel vmodel);
        int IndexOf(IValueModel child);
        LadderUnitTypes Type { get; }
        LadderUnitShapes Shape { get; }
        string InstName { get; }
        bool IsRisingEdge { get; }
        bool IsUsed { get; }
        int X { get; }
        int Y { get; }
        LadderModes LadderMode { get; }
        bool IsCommentMode { get; }
        bool IsDisposed { get; }
        ITextLineUnitInfo TextView { get; set; }
    }
}
