/*
 * Holds one range of ladder units inside an STLSequence: its start and end units, the branch units
 * it contains, and a link to the next range, so ranges can form a chain. The constructor sets
 * every field, and the properties only read them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class STLRange : IDisposable
    {
        STLSequence parent;
        STLRange next;

        LadderUnitModel start, end;

        List<LadderUnitModel> branchs;

        public STLRange(STLSequence _parent, STLRange _next, LadderUnitModel _start, LadderUnitModel _end, IEnumerable<LadderUnitModel> _branchs)
        {
            parent = _parent;
            next = _next;
            start = _start;
            end = _end;
            // ToList copies the branches into this range's own list, so later changes to the
            // caller's sequence don't reach it; a null argument throws here.
            branchs = _branchs.ToList();
        }

        /// <summary>
        /// Only drops references and disposes none of the linked objects; afterwards every property
        /// returns null.
        /// </summary>
        public void Dispose()
        {
            parent = null;  
            next = null;
            start = null;
            end = null;
            branchs = null;
        }

        public STLSequence Parent
        {
            get { return parent; }
        }

        public STLRange Next
        {
            get { return next; }
        }

        public LadderUnitModel Start
        {
            get { return start; }
        }

        public LadderUnitModel End
        {
            get { return end; }
        }

        /// <summary>
        /// Exposes the internal list itself, so changes made through it alter this range.
        /// </summary>
        public IList<LadderUnitModel> Branchs
        {
            get { return branchs; }
        }
    }
}
