/*
 * Holds the per-row data of a ladder network: its ID, a link flag, an optional line comment, unit
 * comments and extension lines. Dispose runs only once. It disposes the comments, empties the
 * extension-line list without disposing its lines, and then clears every reference.
 */
using System;
using System.Collections.Generic;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class LadderRowModel : IDisposable, ILadderRowModel
    {
        private bool isdisposed;
        public bool IsDisposed { get { return isdisposed; } }

        LadderNetworkModel parent;
        int id;
        bool islinked;
        LadderLineComment linecmt;
        List<LadderUnitComment> unitcmts;
        List<LadderExtendLine> exlines;

        public LadderRowModel(LadderNetworkModel _parent, int _id)
        { 
            parent = _parent;
            id = _id;
            islinked = false;
            linecmt = null;
            unitcmts = new List<LadderUnitComment>();
            exlines = new List<LadderExtendLine>();
        }

        public void Dispose()
        {
            // The flag makes repeat calls do nothing. Without it, a second call would enumerate
            // unitcmts after it was set to null.
            if (isdisposed) return;
            isdisposed = true;

            linecmt?.Dispose();

            foreach (var unitcmt in unitcmts) unitcmt.Dispose();
            unitcmts?.Clear();
            exlines?.Clear();


            parent = null;
            // -1 marks the row as disposed; a live row keeps the ID given to the constructor or
            // set through ID.
            id = -1;

            linecmt = null;
            unitcmts = null;
            exlines = null;
        }

        public LadderNetworkModel Parent { get { return parent; } }
        ILadderNetworkModel ILadderRowModel.Parent { get { return parent; } }
        public int ID { get { return id; } set { id = value; } }
        public bool IsLinked { get { return islinked; } set { islinked = value; } }
        public LadderLineComment LineCmt { get { return linecmt; } set { linecmt = value; } }
        ILadderLineComment ILadderRowModel.LineCmt { get { return this.LineCmt; } set { this.LineCmt = (LadderLineComment)value; } }
        /// <summary>
        /// Returns the row's own lists, not copies, so callers change the row's contents directly.
        /// </summary>
        public IList<LadderUnitComment> UnitCmts { get { return unitcmts; } }
        IEnumerable<ILadderUnitComment> ILadderRowModel.UnitCmts { get { return this.unitcmts; } }
        public IList<LadderExtendLine> ExLines { get { return exlines; } }
        IEnumerable<ILadderExtendLine> ILadderRowModel.ExLines { get { return this.exlines; } }
    }
}
