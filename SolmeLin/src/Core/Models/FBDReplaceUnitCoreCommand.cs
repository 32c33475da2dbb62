/*
 * Swaps a unit's core between an old and a new LadderUnitModel. Before the switch, every pin whose
 * format has ToPT set copies the text of the target core's child at that pin's PTID. This keeps
 * those pin texts in line with the core being installed. The unit is then repainted, and the
 * selection in both directions goes to its top-left cell.
 */
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// 代表一个替换指令盒内核的命令
    /// </summary>
    public class FBDReplaceUnitCoreCommand : FBDCommand
    {
        private FBDUnitModel unit;
        private LadderUnitModel oldcore;
        private LadderUnitModel newcore;

        public FBDReplaceUnitCoreCommand(FBDUnitModel _unit, LadderUnitModel _oldcore, LadderUnitModel _newcore) : base(_unit?.Parent?.Parent)
        {
            unit = _unit;
            oldcore = _oldcore;
            newcore = _newcore;
        }

        public FBDUnitModel Unit
        {
            get
            {
                return unit;
            }
        }

        public LadderUnitModel OldCore
        {
            get
            {
                return oldcore;
            }
        }

        public LadderUnitModel NewCore
        {
            get
            {
                return newcore;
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
            foreach(var v in unit.Children)
            {
                // A pin with no format, or with ToPT false, keeps its own text.
                if(v.Format?.ToPT ?? false)
                {
                    // PTID must be a valid index into the target core's Children.
                    v.Text = oldcore.Children[v.Format.PTID].Text;
                }
            }
            unit.Core = oldcore;
            unit.View?.InvalidateVisual();
        }

        public override void Redo(bool toview)
        {
            foreach (var v in unit.Children)
            {
                if (v.Format?.ToPT ?? false)
                {
                    v.Text = newcore.Children[v.Format.PTID].Text;
                }
            }
            unit.Core = newcore;
            unit.View?.InvalidateVisual();
        }

        public override void SelectUndo()
        {
            parent.Select.SelectClick(unit.Parent, unit.X, unit.Y);
        }

        public override void SelectRedo()
        {
            parent.Select.SelectClick(unit.Parent, unit.X, unit.Y);
        }
    }
}
