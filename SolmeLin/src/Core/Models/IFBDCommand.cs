using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// An undoable FBD edit. With toview false the view is not refreshed; SelectUndo and
    /// SelectRedo put the selection back afterwards.
    /// </summary>
    public interface IFBDCommand : IDisposable
    {
        bool IsRefreshView { get; }
        void Undo();
        void Redo();
        void Undo(bool toview);
        void Redo(bool toview);
        void SelectUndo();
        void SelectRedo();
    }
}
