/*
 * Models a rectangular block whose pins come from the unit type's items, each sitting at a row
 * offset from the block's top. Links attach only beside routable pins on the matching side. Rows
 * can be inserted or removed inside the block, and the pins below shift so they keep their places.
 * Pins whose ToPT flag is false get a logic value format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    public class FBDRectModel : FBDUnitModel
    {
        private List<FBDValueModel> children;

        public FBDRectModel(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y) : base(_parent, _type, _x, _y)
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
            // Branch and routed types print their name with the argument before any core is
            // consulted. Only after that does a core with a real instruction type give its
            // instruction text; otherwise the result is empty.
            if (Type.IsBranchInputBase() || Type.IsBranchOutputBase())
                return $"{Type.Name}({arg},...)";
            if (Type.IsRoutedBase())
                return $"{Type.Name}({arg})";
            if (Core != null && Type.PT != LadderUnitModel.Types.NULL)
                return Core.ToInstString();
            return string.Empty;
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
            // A left link needs the cell just left of x and a routable input pin on that row.
            // IsLinkRight mirrors this with output pins at x + width.
            return _x == x - 1
                && children.FirstOrDefault(
                    v => y + v.Y == _y && v.Format.IsInput() && v.Format.CanRoute
                ) != null;
        }

        public override bool IsLinkRight(int _x, int _y)
        {
            return _x == x + width
                && children.FirstOrDefault(
                    v => y + v.Y == _y && v.Format.IsOutput() && v.Format.CanRoute
                ) != null;
        }

        public override bool InsertRow(int sy, int h)
        {
            // Inserted rows must lie strictly below the top row and at most one row past the
            // bottom.
            if (sy <= Y)
                return false;
            if (sy > Y + Height)
                return false;
            // Inserting directly under the top row is refused when the type has an enable item.
            if(sy == y + 1)
            {
                if(Type.Items.FirstOrDefault(vf => vf.IsEn()) != null)
                {
                    return false;
                }
            }
            // Example: with Y = 3, Height = 4, pins at offsets 1 and 2, sy = 5 and h = 1, the pin
            // at absolute row 5 moves to offset 3 and Height becomes 5.
            Height += h;
            foreach (var value in Children)
                if (Y + value.Y >= sy)
                    value.Y += h;
            return true;
        }

        public override bool RemoveRow(int sy, int h)
        {
            if (sy <= Y)
                return false;
            if (sy >= Y + Height)
                return false;
            // The removed band [sy, sy + h) must hold no pin, so a row removal never deletes a
            // pin; with a pin at absolute row 5, removing at sy = 5 fails.
            foreach (var value in Children)
                if (Y + value.Y >= sy && Y + value.Y < sy + h)
                    return false;
            foreach (var value in Children)
                if (Y + value.Y >= sy)
                    value.Y -= h;
            Height -= h;
            return true;
        }

        protected void SetValueFormat()
        {
            // Only pins with ToPT false get a VF here: base types are mapped by direction, and
            // other types map only their VIEW and HOLD pins.
            if (Type.IsBase())
            {
                foreach (var c in children)
                {
                    if (c.Format.ToPT == false)
                    {
                        if (c.Format.IsInput())
                            c.VF = FBDValueModel.LogicInput;
                        else if (c.Format.IsOutput())
                            c.VF = FBDValueModel.LogicOutput;
                    }
                }
            }
            else
            {
                foreach (var c in children)
                {
                    if (c.Format.ToPT == false)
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
}
