/*
 * Tells handlers which row or column edit (insert before, insert after, insert at the end, or
 * delete) an event reports.
 */
using System;

namespace SolmeLin.Shell.Models
{
    public class SFCEditEventArgs : EventArgs
    {
        public enum Events
        {
            RowInsertBefore,
            RowInsertAfter,
            RowInsertEnd,
            RowDelete,
            ColInsertBefore,
            ColInsertAfter,
            ColInsertEnd,
            ColDelete,
        }
        private Events ev;
        public Events Event { get { return ev; } }

        public SFCEditEventArgs(Events _ev)
        {
            ev = _ev;
        }
    }
}
