/*
 * Two undoable edits on a single pin of a unit, addressed by its index vid in unit.Children.
 * FBDReplaceValueCommand swaps the pin's text, reads the old text at construction, and repaints
 * the unit. FBDReplaceValueCommentCommand swaps the comment held by the pin's VM. It treats a
 * missing unit, an out-of-range vid or an absent VM as nothing to change. Neither command asks for
 * a full view refresh.
 */
using System;
using System.Linq;
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// 代表一个替换指令盒引脚的命令
    /// </summary>
    public class FBDReplaceValueCommand : FBDCommand
    {
        private FBDUnitModel unit;
        private int vid;
        private string oldtext;
        private string newtext;

        public FBDReplaceValueCommand(FBDUnitModel _unit, int _vid, string _newtext) : base(_unit?.Parent?.Parent)
        {
            unit = _unit;
            vid = _vid;
            // The old text is read here, so the command must be built before the pin's text
            // changes.
            oldtext = unit.Children[vid].Text;
            newtext = _newtext;
        }

        public FBDUnitModel Unit
        {
            get
            {
                return unit;
            }
        }

        public int VID
        {
            get
            {
                return vid;
            }
        }

        public string OldText
        {
            get
            {
                return oldtext;
            }
        }

        public string NewText
        {
            get
            {
                return newtext;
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
            unit.Children[vid].Text = oldtext;
            unit.View?.InvalidateVisual();
        }

        public override void Redo(bool toview)
        {
            unit.Children[vid].Text = newtext;
            unit.View?.InvalidateVisual();
        }

        public override void SelectUndo()
        {
            // The pin keeps its place in both directions, so both select the same cell.
            SelectRedo();
        }

        public override void SelectRedo()
        {
            var v = unit.Children[vid];
            // Inputs are selected one cell left of the unit, and outputs one cell past its right
            // edge. For example, X 3 with Width 2 gives 2 for an input and 5 for an output.
            int abscissa = v.Format.IsInput() ? unit.X - 1 : unit.X + unit.Width;
            int ordinate = unit.Y + v.Y;
            // On Block-shaped units, any pin other than an enable pin is selected on the unit's
            // own column instead.
            if (unit.Type.Shape == Enum_FBDUnitShape.Block && !v.Format.IsEn())
            {
                abscissa = unit.X;
            }
            parent?.Select?.SelectClick(unit.Parent, abscissa, ordinate);
        }
    }

    /// <summary>
    /// 代表一个替换指令盒引脚的注释的命令
    /// </summary>
    public class FBDReplaceValueCommentCommand : FBDCommand
    {
        private FBDUnitModel unit;
        private int vid;
        private string oldcomment;
        private string newcomment;

        public FBDReplaceValueCommentCommand(FBDUnitModel _unit, int _vid, string _newcomment)
            : base(_unit.Parent.Parent)
        {
            unit = _unit;
            vid = _vid;
            // An out-of-range vid or a missing VM records an empty old comment instead of
            // throwing.
            oldcomment = (unit == null || vid < 0 || vid >= unit.Children.Count())
                ? string.Empty : unit.Children[vid]?.VM?.Comment ?? string.Empty;
            newcomment = _newcomment;
        }

        public override void Dispose()
        {
            base.Dispose();
            unit = null;
            // Together with unit being null, this makes Undo and Redo return at their guards after
            // disposal.
            vid = -1;
            oldcomment = null;
            newcomment = null;
        }

        public FBDUnitModel Unit
        {
            get
            {
                return unit;
            }
        }

        public int VID
        {
            get
            {
                return vid;
            }
        }

        public string OldComment
        {
            get
            {
                return oldcomment;
            }
        }

        public string NewComment
        {
            get
            {
                return newcomment;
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
            // Each guard turns the edit into a no-op when the pin or its VM cannot be reached.
            if (unit == null) return;
            if (vid < 0 || vid >= unit.Children.Count()) return;
            var v = unit.Children[vid];
            if (v.VM == null) return;
            v.VM.Comment = oldcomment;
        }

        public override void Redo(bool toview)
        {
            if (unit == null) return;
            if (vid < 0 || vid >= unit.Children.Count()) return;
            var v = unit.Children[vid];
            if (v.VM == null) return;
            v.VM.Comment = newcomment;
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
