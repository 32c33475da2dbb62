/*
 * Models extension lines that continue a ladder row elsewhere. A LadderExtendLine belongs to a row
 * and keeps two index-addressed lists of unit models, Exs and Exvs. Both lists grow on demand and
 * fill unset slots with null. The line's endpoints are LadderExtendLineSource and
 * LadderExtendLineTarget units, which point back to it through From. These endpoint units report
 * the line's ID as their own, or -1 when they are not attached to a line. The first entry of Exs
 * is read as the line's target.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class LadderExtendLine : ILadderExtendLine, IDisposable
    {
        LadderRowModel parent;
        int id;
        /// <summary>
        /// Both lists are sparse by position, so any slot not yet assigned holds null. Readers must
        /// check each element for null.
        /// </summary>
        List<LadderUnitModel> exs, exvs;

        public LadderExtendLine(LadderRowModel _parent)
        {
            parent = _parent;
            exs = new List<LadderUnitModel>();
            exvs = new List<LadderUnitModel>();
        }

        /// <summary>
        /// Empties both lists and then drops them and the parent. After this call the indexer, GetV
        /// and SetV can no longer be used on this object.
        /// </summary>
        public void Dispose()
        {
            if (exs != null) exs.Clear();
            if (exvs != null) exvs.Clear();

            parent = null;

            exs = null;
            exvs = null;
        }

        public LadderRowModel Parent { get { return parent; } }
        public int ID { get { return id; } set { id = value; } }
        public IList<LadderUnitModel> Exs { get { return exs; } }
        public IList<LadderUnitModel> Exvs { get { return exvs; } }
        IEnumerable<ILadderUnitModel> ILadderExtendLine.Exs { get { return this.exs; } }
        IEnumerable<ILadderUnitModel> ILadderExtendLine.Exvs { get { return this.exvs; } }
        /// <summary>
        /// Gives exs[0] only when it is a LadderExtendLineTarget. An empty list, a null first slot
        /// or any other unit type gives null.
        /// </summary>
        public LadderExtendLineTarget To { get { return (exs?.FirstOrDefault() is LadderExtendLineTarget) ? (LadderExtendLineTarget)exs?.FirstOrDefault() : null; } }
        ILadderExtendLineTarget ILadderExtendLine.To { get { return this.To; } }

        /// <summary>
        /// Out-of-range reads return null instead of throwing. Writes to a negative index are
        /// ignored. Writes past the end first pad with nulls. For example, with Count 2, setting
        /// this[4] adds nulls at 2, 3 and 4, then stores the value at 4, giving Count 5.
        /// </summary>
        public LadderUnitModel this[int i]
        {
            get
            {
                if (i < 0 || i >= exs.Count()) return null;
                return exs[i];
            }
            set
            {
                if (i < 0) return;
                while (exs.Count() <= i) exs.Add(null);
                exs[i] = value;
            }
        }

        /// <summary>
        /// Works like the indexer getter but reads Exvs: an index below 0 or at or beyond Count
        /// returns null.
        /// </summary>
        public LadderUnitModel GetV(int i)
        {
            if (i < 0 || i >= exvs.Count()) return null;
            return exvs[i];
        }

        /// <summary>
        /// Works like the indexer setter but writes Exvs: a negative index does nothing, and a
        /// larger index pads the list with nulls up to it.
        /// </summary>
        public void SetV(int i, LadderUnitModel vline)
        {
            if (i < 0) return;
            while (exvs.Count() <= i) exvs.Add(null);
            exvs[i] = vline;
        }
    }

    public class LadderExtendLineSource : LadderUnitModel, ILadderExtendLineSource
    {
        LadderExtendLine from;

        public LadderExtendLineSource(LadderNetworkModel _parent)
            : base(_parent, LadderUnitModel.Types.LINEEXTEND)
        { from = null; }

        public LadderExtendLineSource(LadderNetworkModel _parent, XElement _xele)
            : base(_parent, _xele)
        { from = null; }

        public LadderExtendLineSource(LadderNetworkModel _parent, System.IO.BinaryReader _reader, int _attr_len, string _type)
            : base(_parent, _reader, _attr_len, _type)
        { from = null; }

        public LadderExtendLineSource(LadderNetworkModel _parent, Files.LadderUnitHeader _header)
            : base(_parent, _header)
        { from = null; }

        /// <summary>
        /// Assigning From raises PropertyChanged("From") but does not add this unit to the line's
        /// lists; callers keep both sides in step.
        /// </summary>
        public LadderExtendLine From { get { return from; } set { from = value; InvokePropertyChanged("From"); } }
        ILadderExtendLine ILadderExtendLineSource.From { get { return this.From; } set { this.From = (LadderExtendLine)value; } }
        /// <summary>
        /// Hides the base ID instead of overriding it, so this value is seen only through a
        /// LadderExtendLineSource reference. It is -1 when From is null.
        /// </summary>
        public new int ID { get { return from?.ID ?? -1; } }
    }

    public class LadderExtendLineTarget : LadderUnitModel, ILadderExtendLineTarget
    {
        LadderExtendLine from;

        public LadderExtendLineTarget(LadderNetworkModel _parent)
            : base(_parent, LadderUnitModel.Types.LINEEXTENDTARGET)
        { from = null; }

        public LadderExtendLineTarget(LadderNetworkModel _parent, XElement _xele)
            : base(_parent, _xele)
        { from = null; }

        public LadderExtendLineTarget(LadderNetworkModel _parent, System.IO.BinaryReader _reader, int _attr_len, string _type)
            : base(_parent, _reader, _attr_len, _type)
        { from = null; }

        public LadderExtendLineTarget(LadderNetworkModel _parent, Files.LadderUnitHeader _header)
            : base(_parent, _header)
        { from = null; }

        public LadderExtendLine From { get { return from; } set { from = value; InvokePropertyChanged("From"); } }
        ILadderExtendLine ILadderExtendLineTarget.From { get { return this.From; } set { this.From = (LadderExtendLine)value; } }
        /// <summary>
        /// Same rule as the source: hidden rather than overridden, and -1 while no line is
        /// attached.
        /// </summary>
        public new int ID { get { return from?.ID ?? -1; } }
    }
}
