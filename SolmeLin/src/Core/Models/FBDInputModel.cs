/*
 * Models a single-row input block on the diagram grid. Its pins come from the unit type's items,
 * and it links only on its second row. It refuses in-block row and column edits, and only row
 * shifts at or above that link row reach the base. Pin value formats are set once at construction,
 * chosen by pin direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    public class FBDInputModel : FBDUnitModel
    {
        private List<FBDValueModel> children;

        public FBDInputModel(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y) : base(_parent, _type, _x, _y)
        {
            children = _type.Items.Select(vf => new FBDValueModel(this, vf.ID, vf.X, vf.Y)).ToList();
            SetValueFormat();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (children != null)
            {
                foreach (var child in children)
                    child.Dispose();
                children.Clear();
            }            
            children = null;
        }

        public override string ToString()
        {
            return $"FBD({parent?.Parent?.Name})({parent?.ID ?? -1}):{Type.Name}:({X}~{X + Width - 1},{Y}~{Y + Height - 1})";
        }

        public override string ToArgString(string arg)
        {
            // A core with a real instruction type gives its instruction text; otherwise the type
            // name is printed with the argument and an ellipsis.
            if (Core != null && Type.PT != LadderUnitModel.Types.NULL)
                return Core.ToInstString();
            return $"{Type.Name}({arg},...)";
        }

        public override IList<FBDValueModel> Children
        {
            get
            {
                return children;
            }
        }

        public override bool IsLinkLeft(int _x, int _y)
        {
            // Both links sit on row y + 1: the left one is directly left of x, and the right one
            // is directly after the last column.
            return _y == y + 1
                && _x == x - 1;
        }

        public override bool IsLinkRight(int _x, int _y)
        {
            return _y == y + 1
                && _x == x + width;
        }

        public override bool InsertRow(int sy, int h)
        {
            return false;
        }

        public override bool InsertRowY(int sy, int h)
        {
            // Rows inserted below the link row are refused; only changes at or above it are passed
            // on, and RemoveRowY uses the same bound.
            if (sy > y + 1)
                return false;
            return base.InsertRowY(sy, h);
        }

        public override bool RemoveRow(int sy, int h)
        {
            return false;
        }

        public override bool RemoveRowY(int sy, int h)
        {
            if (sy > y + 1)
                return false;
            return base.RemoveRowY(sy, h);
        }

        public override bool InsertColumn(int sx, int w)
        {
            return false;
        }

        public override bool RemoveColumn(int sx, int w)
        {
            return false;
        }

        public override FBDValueModel GetPosValue(int _x, int _y)
        {
            // Outside the block's columns nothing matches. Inside them, enable pins are skipped
            // and the first pin whose absolute row y + value.Y equals _y is returned; otherwise
            // the base decides.
            if (_x < x || _x >= x + width)
                return null;
            foreach (var value in Children)
            {
                if (value?.Format?.IsEn() == true)
                    continue;
                if (_y == y + value.Y)
                    return value;
            }
            return base.GetPosValue(_x, _y);
        }        

        protected void SetValueFormat()
        {
            // Base types map by direction, input to LogicInput and output to LogicOutput. Other
            // types map only VIEW pins to LogicInput and HOLD pins to LogicOutput, and every other
            // pin's VF is left unchanged.
            if(Type.IsBase())
            {
                foreach(var c in children)
                {
                    if (c.Format.IsInput())
                        c.VF = FBDValueModel.LogicInput;
                    else if (c.Format.IsOutput())
                        c.VF = FBDValueModel.LogicOutput;
                }
            }
            else
            {
                foreach (var c in children)
                {
                    if (c.Format?.IO == Enum_FBDValueIO.VIEW)
                        c.VF = FBDValueModel.LogicInput;
                    else if (c.Format?.IO == Enum_FBDValueIO.HOLD)
                        c.VF = FBDValueModel.LogicOutput;
                }
            }
        }
    }
}
