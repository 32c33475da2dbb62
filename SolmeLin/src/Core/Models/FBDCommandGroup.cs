/*
 * Bundles several undoable commands into one step, so undo and redo apply them together. Undo
 * walks the items from last to first and Redo from first to last, passing toview false to each
 * item. The group itself refreshes the whole view once, and only when toview is true and at least
 * one item reports IsRefreshView. After undo the selection is delegated to the first item, and
 * after redo to the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeLin.Core.Models
{
    //代表多条命令的集合，类似于指令行
    public class FBDCommandGroup : FBDCommand
    {
        /// <summary>
        /// Callers fill this list through Items, and its order is the redo order.
        /// </summary>
        private List<IFBDCommand> items;

        public FBDCommandGroup(FBDDiagramModel _parent)
            : base(_parent)
        {
            items = new List<IFBDCommand>();
        }

        public override void Dispose()
        {
            base.Dispose();
            // The children are disposed with the group, and Items returns null afterwards, so the
            // group must not be replayed after Dispose.
            if(items != null) foreach (var i in items) i.Dispose();
            items = null;
        }

        public IList<IFBDCommand> Items
        {
            get
            {
                return items;
            }
        }

        public override bool IsRefreshView
        {
            get
            {
                // True as soon as any item needs a full refresh, and false for an empty group.
                return items.FirstOrDefault(i => i.IsRefreshView) != null;
            }
        }

        public override void Undo(bool toview)
        {
            bool needRefresh = false;
            // Reverse order, so each item is undone against the state that the items after it have
            // already rolled back.
            for (int i = items.Count() - 1; i >= 0; --i)
            {
                needRefresh |= items[i].IsRefreshView;
                items[i].Undo(false);
            }
            if (toview && needRefresh)
            {
                parent?.View?.RefreshAll();
            }
        }

        public override void Redo(bool toview)
        {
            bool needRefresh = false;
            for (int i = 0; i < items.Count(); ++i)
            {
                needRefresh |= items[i].IsRefreshView;
                items[i].Redo(false);
            }
            if (toview && needRefresh)
            {
                parent?.View?.RefreshAll();
            }
        }

        public override void SelectUndo()
        {
            items.FirstOrDefault()?.SelectUndo();
        }

        public override void SelectRedo()
        {
            items.LastOrDefault()?.SelectRedo();
        }
    }
}
