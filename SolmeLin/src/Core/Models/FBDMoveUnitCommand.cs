/*
 * Two undoable commands, each recording a unit's state before and after a change.
 * FBDMoveUnitCommand stores the unit's position at construction as both old and new. Callers then
 * set NewX and NewY, and the source and target networks are passed in. Undo and Redo restore the
 * coordinates and the parent network for their side. FBDMoveValueCommand snapshots a unit's height
 * and the Y of each child pin, and callers adjust NewHeight and NewYs. Neither command asks for a
 * full view refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// 代表一个调整指令块位置的命令
    /// </summary>
    public class FBDMoveUnitCommand : FBDCommand
    {
        private FBDUnitModel unit;
        private FBDNetworkModel oldnet;
        private FBDNetworkModel newnet;
        private int oldx;
        private int oldy;
        private int newx;
        private int newy;

        public FBDMoveUnitCommand(FBDDiagramModel _diagram, FBDUnitModel _unit, FBDNetworkModel _oldnet, FBDNetworkModel _newnet) : base(_diagram)
        {
            unit = _unit;
            oldnet = _oldnet;
            newnet = _newnet;
            // Old and new start equal, so until NewX or NewY is set, Redo only switches the parent
            // network and leaves the coordinates unchanged.
            oldx = unit.X;
            newx = unit.X;
            oldy = unit.Y;
            newy = unit.Y;
        }

        public override void Dispose()
        {
            base.Dispose();
            unit = null;
            oldnet = null;
            newnet = null;
        }

        public FBDUnitModel Unit
        {
            get
            {
                return unit;
            }
        }

        public FBDNetworkModel OldNet
        {
            get
            {
                return oldnet;
            }
        }

        public FBDNetworkModel NewNet
        {
            get
            {
                return newnet;
            }
        }

        public int OldX
        {
            get
            {
                return oldx;
            }
        }

        public int OldY
        {
            get
            {
                return oldy;
            }
        }

        public int NewX
        {
            get
            {
                return newx;
            }
            set
            {
                newx = value;
            }
        }

        public int NewY
        {
            get
            {
                return newy;
            }
            set
            {
                newy = value;
            }
        }

        public override bool IsRefreshView
        {
            get
            {
                return false;
            }
        }

        public override void Undo(bool toview)
        {
            unit.X = oldx;
            unit.Y = oldy;
            unit.Parent = oldnet;
        }

        public override void Redo(bool toview)
        {
            unit.X = newx;
            unit.Y = newy;
            unit.Parent = newnet;
        }

        public override void SelectUndo()
        {
            // When oldnet is null the unit had no network on that side, so nothing is selected.
            if (oldnet != null) parent.Select.SelectClick(oldnet, oldx, oldy);
        }

        public override void SelectRedo()
        {
            // Selects the cell where the unit's top-left corner lands after redo.
            if (newnet != null) parent.Select.SelectClick(newnet, newx, newy);
        }
    }

    /// <summary>
    /// Records a change of a unit's height together with the Y offsets of its child pins.
    /// </summary>
    public class FBDMoveValueCommand : FBDCommand
    {
        private FBDUnitModel unit;
        private int oldheight;
        private int newheight;
        private List<int> oldys;
        private List<int> newys;

        /// <summary>
        /// The diagram is taken from the unit's network when one is reachable, with _parent used
        /// only as a fallback.
        /// </summary>
        public FBDMoveValueCommand(FBDDiagramModel _parent, FBDUnitModel _unit) : base(_unit?.Parent?.Parent ?? _parent)
        {
            unit = _unit;
            oldheight = unit.Height;
            newheight = unit.Height;
            // Two separate lists are built, so editing NewYs leaves OldYs intact. Entry i in each
            // list belongs to unit.Children[i] at capture time.
            oldys = unit.Children.Select(v => v.Y).ToList();
            newys = unit.Children.Select(v => v.Y).ToList();
        }

        public FBDUnitModel Unit
        {
            get
            {
                return unit;
            }
        }

        public int OldHeight
        {
            get
            {
                return oldheight;
            }
            set
            {
                oldheight = value;
            }
        }

        public int NewHeight
        {
            get
            {
                return newheight;
            }
            set
            {
                newheight = value;
            }
        }

        public IList<int> OldYs
        {
            get
            {
                return oldys;
            }
        }

        public IList<int> NewYs
        {
            get
            {
                return newys;
            }
        }

        public override bool IsRefreshView
        {
            get
            {
                return false;
            }
        }

        public override void Undo(bool toview)
        {
            unit.Height = oldheight;
            // Pins are matched by position, so the unit's children must not have been added,
            // removed or reordered since the snapshot.
            for (int i = 0; i < oldys.Count(); ++i)
            {
                unit.Children[i].Y = oldys[i];
            }
        }

        public override void Redo(bool toview)
        {
            unit.Height = newheight;
            for (int i = 0; i < oldys.Count(); ++i)
            {
                unit.Children[i].Y = newys[i];
            }
        }

        public override void SelectRedo()
        {
            // Both directions select the unit's top-left cell in its network.
            parent.Select.SelectClick(unit.Parent, unit.X, unit.Y);
        }

        public override void SelectUndo()
        {
            parent.Select.SelectClick(unit.Parent, unit.X, unit.Y);
        }
    }
}
