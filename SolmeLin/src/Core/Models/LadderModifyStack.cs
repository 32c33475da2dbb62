/*
 * Counts how many edits separate a network from its unmodified or saved state, so that undo and
 * redo can tell when it is back at its save point. UpdateModifyCount receives positive deltas for
 * added edits, negative ones for undone edits and zero for a save. Each run of edits is a segment
 * with currentCount and currentStatus, and the segment it interrupted is pushed as a status and
 * count pair. Undoing a whole segment pops the earlier one back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeLin.Core.Models
{
    public class LadderModifyStack : IDisposable
    {
        /// <summary>
        /// These are parallel stacks: the entries at the same depth together describe one
        /// interrupted segment, so they are pushed, popped and cleared in pairs.
        /// </summary>
        private Stack<int> modifyCount;
        private Stack<ModifyStatus> modifyStatus;

        private LadderNetworkModel parent;
        public LadderNetworkModel Parent { get { return parent; } }

        /// <summary>
        /// True once a save point exists for savedCount to be compared against. It is set by the
        /// constructor argument, by a save or by a reset.
        /// </summary>
        private bool isInitChanged;
        public bool IsInitChanged { get { return isInitChanged; } }

        private int savedCount;
        public int SavedCount { get { return savedCount; } }

        private int currentCount;
        public int CurrentCount { get { return currentCount; } }

        private ModifyStatus currentStatus;
        public ModifyStatus CurrentStatus { get { return currentStatus; } }

        public LadderModifyStack(LadderNetworkModel parent, int count = 0, bool isSaved = false)
        {
            this.parent = parent;
            modifyCount = new Stack<int>();
            modifyStatus = new Stack<ModifyStatus>();
            currentCount = count;
            // A nonzero starting count opens a Modified segment on top of an empty (None, 0) one,
            // so undoing those edits returns to None.
            currentStatus = count == 0 ? ModifyStatus.None : ModifyStatus.Modified;
            if (currentStatus == ModifyStatus.Modified)
            {
                modifyStatus.Push(ModifyStatus.None);
                modifyCount.Push(0);
            }
            this.isInitChanged = isSaved;
        }

        private bool isdisposed;
        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// Repeated calls return early. Afterwards the stacks and parent are null, so the instance
        /// must not be updated again.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;

            isdisposed = true;

            modifyCount.Clear();
            modifyStatus.Clear();

            modifyStatus = null;
            modifyCount = null;

            parent = null;
        }

        public void ClearModifyStack(bool invokeByColumnChanged = false)
        {
            // Resets only when the project reports changes and this network has some, or when a
            // column change forces it. savedCount 0 then makes the empty history the save point.
            if ((parent.Parent.IFParent.Project.IsModified && !(currentStatus == ModifyStatus.None)) || invokeByColumnChanged)
            {
                modifyCount.Clear();
                modifyStatus.Clear();
                isInitChanged = true;

                currentStatus = ModifyStatus.None;
                currentCount = 0;
                savedCount = 0;
            }
        }

        public void UpdateModifyCount(int delta)
        {
            if (delta > 0)
            {
                switch (currentStatus)
                {
                    // Edits after a save push the saved segment, unless it is empty, so that an
                    // undo can pop back to Saved. For example, Saved with 2 followed by +1 pushes
                    // (Saved, 2), and a later -1 pops it.
                    case ModifyStatus.Saved:
                        if (currentCount != 0)
                        {
                            modifyStatus.Push(currentStatus);
                            modifyCount.Push(currentCount);
                        }
                        currentStatus = ModifyStatus.Modified;
                        currentCount = delta;
                        break;
                    case ModifyStatus.Modified:
                        currentCount += delta;
                        // Matching savedCount marks the state Saved only if a save point was
                        // recorded and no Saved entry is stacked beneath.
                        if (!modifyStatus.Contains(ModifyStatus.Saved) && isInitChanged && currentCount == savedCount)
                            currentStatus = ModifyStatus.Saved;
                        break;
                    case ModifyStatus.None:
                        modifyStatus.Push(currentStatus);
                        modifyCount.Push(currentCount);
                        currentCount = delta;
                        if (isInitChanged && currentCount == savedCount)
                        {
                            currentStatus = ModifyStatus.Saved;
                            break;
                        }
                        currentStatus = ModifyStatus.Modified;
                        break;
                }
            }
            else if (delta < 0)
            {
                // Undoing fewer edits than the segment holds only shrinks it. Undoing at least the
                // whole segment restores the one beneath, and with an empty stack nothing changes.
                int _count = -delta;
                if (_count < currentCount)
                {
                    currentCount -= _count;
                    if (currentStatus == ModifyStatus.Saved)
                        currentStatus = ModifyStatus.Modified;
                }
                else
                {
                    if (modifyStatus.Count > 0)
                    {
                        currentStatus = modifyStatus.Pop();
                        currentCount = modifyCount.Pop();
                    }
                }
            }
            else
            {
                // On a save, a Modified segment lying on a Saved one merges with it. For example,
                // (Saved, 2) beneath 1 edit gives Saved with 3 and savedCount 3.
                switch (currentStatus)
                {
                    case ModifyStatus.Modified:
                        ModifyStatus status = modifyStatus.Pop();
                        int _count = modifyCount.Pop();
                        if (status == ModifyStatus.Saved)
                            currentCount += _count;
                        else
                        {
                            modifyStatus.Push(status);
                            modifyCount.Push(_count);
                        }
                        currentStatus = ModifyStatus.Saved;
                        savedCount = currentCount;
                        isInitChanged = true;
                        break;
                    // Saving with no edits forgets the save point, so later edits are not matched
                    // against savedCount.
                    case ModifyStatus.None:
                        if (isInitChanged)
                            isInitChanged = false;
                        break;
                }
            }
        }

        public LadderModifyStack Clone(LadderNetworkModel newParent)
        {
            // The clone gets copies of the undo stacks (a Stack enumerates from the top, so the
            // copy is built from the reversed sequence).
            LadderModifyStack clone = new LadderModifyStack(newParent, 0)
            {
                currentCount = this.currentCount,
                currentStatus = this.currentStatus,
                isInitChanged = this.isInitChanged,
                modifyCount = new Stack<int>(this.modifyCount.Reverse()),
                modifyStatus = new Stack<ModifyStatus>(this.modifyStatus.Reverse()),
                savedCount = this.savedCount
            };
            return clone;
        }
    }
}
