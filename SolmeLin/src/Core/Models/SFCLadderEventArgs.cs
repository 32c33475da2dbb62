/*
 * Event data carrying three lists of units: old, new and moved. Each input sequence is copied into
 * an array when the object is built. A null input stays null, so handlers must check each list
 * before using it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace SolmeLin.Core.Models
{
    public class SFCLadderEventArgs : EventArgs
    {
        private SFCUnitModel[] oldunits;
        private SFCUnitModel[] newunits;
        private SFCUnitModel[] moveunits;
        public IList<SFCUnitModel> OldUnits
        {
            get { return oldunits; }
        }
        public IList<SFCUnitModel> NewUnits
        {
            get { return newunits; }
        }
        public IList<SFCUnitModel> MoveUnits
        {
            get { return moveunits; }
        }
        public SFCLadderEventArgs(IEnumerable<SFCUnitModel> _oldunits, IEnumerable<SFCUnitModel> _newunits, IEnumerable<SFCUnitModel> _moveunits)
        {
            // Copying takes a snapshot, so later changes to a source collection do not appear
            // here.
            this.oldunits = _oldunits == null ? null : _oldunits.ToArray();
            this.newunits = _newunits == null ? null : _newunits.ToArray();
            this.moveunits = _moveunits == null ? null : _moveunits.ToArray();
        }
    }
}
