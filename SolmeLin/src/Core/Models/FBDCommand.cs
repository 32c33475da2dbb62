/*
 * FBDCommand is the abstract base of undoable FBD diagram commands. It holds the owning diagram
 * until Dispose clears it, and its parameterless Undo and Redo call the subclass overloads with
 * true. FBDBookLabel holds nothing.
 */
namespace SolmeLin.Core.Models
{
    public class FBDBookLabel
    {
        public FBDBookLabel()
        {

        }
    }

    public abstract class FBDCommand : IFBDCommand
    {
        protected FBDDiagramModel parent;

        public FBDCommand(FBDDiagramModel _parent)
        {
            parent = _parent;
        }

        public FBDDiagramModel Parent { get { return parent; } }

        public virtual void Dispose()
        {
            parent = null;
        }

        public virtual bool IsRefreshView { get { return false; } }

        public void Undo()
        {
            Undo(true);
        }

        public void Redo()
        {
            Redo(true);
        }

        /// <summary>
        /// The parameterless Undo and Redo always pass toview as true.
        /// </summary>
        public abstract void Undo(bool toview);

        public abstract void Redo(bool toview);

        public abstract void SelectUndo();

        public abstract void SelectRedo();
    }
}
