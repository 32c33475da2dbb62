/*
 * Adds or removes one input or output pin on a unit, h rows tall, and reverses that on undo.
 * ToRemove decides which of Insert and Remove is the redo step. Both methods find the pin on the
 * same side whose IOID equals ioid, and take the unit out of its network while its rows change.
 * They renumber every child's ID by position and shift the IOIDs of later pins on that side.
 * Finally they set the unit back into the network and repaint it.
 */
using System;
using System.Linq;
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// 代表一个替换连线数的命令
    /// </summary>
    public class FBDReplaceRouteCommand : FBDCommand
    {
        private FBDUnitModel unit;
        private Enum_FBDValueIO io;
        private int ioid;
        private int h;
        private bool toremove;

        public FBDReplaceRouteCommand(FBDUnitModel _unit, Enum_FBDValueIO _io, int _ioid, bool _toremove, int _h = 1)
            : base(_unit?.Parent?.Parent)
        {
            unit = _unit;
            io = _io;
            ioid = _ioid;
            toremove = _toremove;
            h = _h;
        }

        public FBDUnitModel Unit
        {
            get
            {
                return unit;
            }
        }

        public Enum_FBDValueIO IO
        {
            get
            {
                return io;
            }
        }

        public int IOID
        {
            get
            {
                return ioid;
            }
        }

        public int H
        {
            get
            {
                return h;
            }
        }

        public bool ToRemove
        {
            get
            {
                return toremove;
            }
        }

        public override bool IsRefreshView
        {
            get
            {
                return false;
            }
        }

        protected void Insert()
        {
            // EN_INPUT and Input count as the input side, and every other IO value counts as
            // output.
            bool isinput = io == Enum_FBDValueIO.EN_INPUT || io == Enum_FBDValueIO.Input;
            bool isoutput = !isinput;
            FBDNetworkModel net = unit.Parent;
            FBDValueModel v = null;
            // If several pins match, the last one wins. If none matches, the new pin goes after
            // all the children.
            foreach (var i in unit.Children)
            {
                if ((!isinput || i.Format.IsInput()) && (!isoutput || i.Format.IsOutput()) && (i.Format.IOID == ioid))
                {
                    v = i;
                }
            }
            int index = v == null ? unit.Children.Count() : v.Format.ID;
            // Example: a match at Y 2 with h 1 gives y 2, so the new pin takes that row and index
            // and the found pin moves down. With no match, Height 4 and h 2, y is 5.
            int y = (v == null ? unit.Height : v.Y) + h - 1;
            v = new FBDValueModel(unit, index, 0, y);
            v.Format = new FBDValueFormat(unit.Type, index, string.Empty, io, ioid, false, -1, true, 0, y);
            v.VF = v.Format.IsInput() ? FBDValueModel.LogicInput : FBDValueModel.LogicOutput;
            // The unit leaves the network while InsertRow and the child insertion change its
            // shape, and is set back once both are done.
            net.RemoveChild(unit);
            // Math.Min keeps the insertion point inside the unit. With y 5 and Height 4, rows are
            // inserted at unit.Y + 4.
            unit.InsertRow(unit.Y + Math.Min(y, unit.Height), h);
            unit.Children.Insert(index, v);
            net.SetChild(unit);
            for (int i = 0; i < unit.Children.Count(); ++i)
            {
                var v1 = unit.Children[i];
                v1.ID = i;
                if ((!isinput || v1.Format.IsInput()) && (!isoutput || v1.Format.IsOutput()) && (v1.Format.IOID >= ioid))
                {
                    // Pins on this side at or after ioid move up one IOID, except the new pin, so
                    // that only the new pin takes ioid.
                    if (v1 != v) v1.Format = new FBDValueFormat(unit.Type, i, v1.Format.Name, v1.Format.IO, v1.Format.IOID + 1, v1.Format.ToPT, v1.Format.PTID, v1.Format.CanRoute, v1.X, v1.Y);
                }
            }
            unit.View?.InvalidateVisual();
        }

        protected void Remove()
        {
            bool isinput = io == Enum_FBDValueIO.EN_INPUT || io == Enum_FBDValueIO.Input;
            bool isoutput = !isinput;
            FBDNetworkModel net = unit.Parent;
            FBDValueModel v = null;
            foreach (var i in unit.Children)
            {
                if ((!isinput || i.Format.IsInput()) && (!isoutput || i.Format.IsOutput()) && (i.Format.IOID == ioid))
                {
                    v = i;
                }
            }
            int index = v == null ? unit.Children.Count() : v.Format.ID;
            int y = v == null ? unit.Height : v.Y;
            net.RemoveChild(unit);
            // The pin is removed at its Format.ID, which must therefore equal its position in
            // Children.
            unit.Children.RemoveAt(index);
            for (int i = 0; i < unit.Children.Count(); ++i)
            {
                var v1 = unit.Children[i];
                v1.ID = i;
                if ((!isinput || v1.Format.IsInput()) && (!isoutput || v1.Format.IsOutput()) && (v1.Format.IOID > ioid))
                {
                    // Later pins on this side move back one IOID to close the gap.
                    v1.Format = new FBDValueFormat(unit.Type, i, v1.Format.Name, v1.Format.IO, v1.Format.IOID - 1, v1.Format.ToPT, v1.Format.PTID, v1.Format.CanRoute, v1.X, v1.Y);
                }
            }
            // Rows are removed starting at the removed pin's row, offset by the unit's own Y.
            unit.RemoveRow(unit.Y + y, h);
            net.SetChild(unit);
            unit.View?.InvalidateVisual();
        }

        public override void Undo(bool toview)
        {
            // A command that records a removal re-inserts the pin on undo, and the reverse.
            if (toremove) Insert();
            else Remove();
        }

        public override void Redo(bool toview)
        {
            if (toremove) Remove();
            else Insert();
        }

        public override void SelectRedo()
        {
            parent?.Select?.SelectClick(unit.Parent, unit.X, unit.Y);
        }

        public override void SelectUndo()
        {
            parent?.Select?.SelectClick(unit.Parent, unit.X, unit.Y);
        }
    }
}
