using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// A block of an instruction-list network, from Start to End: what it is made of (Type),
    /// whether it is whole and sound, its layout as ladder cells, and the logic expressions of
    /// its outputs. An expression "_Right" is taken after an incoming result (leftexpr): the
    /// blocks after an output or an MPS start from the result there, not from the rail.
    /// Layout: a block sits at its top-left cell, Width columns to the node the next block in
    /// series starts from, RightHeight rows below the top; LeftHeight is its input's row.
    /// </summary>
    public abstract partial class PLCInstBlock : IDisposable
    {
        public enum Types
        {
            Network, And, Or, And_Right, Or_Right, AndBack, OrBack, OrBack_Right, Label,
            Output, Branch
        }

        private InstructionNetworkModel parent;
        private int start;
        private int end;
        protected bool iscomplete;
        protected bool isvalid;
        protected int width;
        protected int height;
        protected int leftheight;
        protected int rightheight;
        /// <summary>
        /// Row (below the top) of the node a block in series is linked from; the link runs down
        /// from it to RightHeight, under the outputs of an Output block.
        /// </summary>
        protected int linkheight;

        protected PLCInstBlock(InstructionNetworkModel _parent, int _start, int _end)
        {
            parent = _parent;
            start = _start;
            end = _end;
        }

        public abstract Types Type { get; }
        public InstructionNetworkModel Parent { get { return parent; } }
        public int Start { get { return start; } }
        public int End { get { return end; } }
        public bool IsComplete { get { return iscomplete; } }
        public bool IsValid { get { return isvalid; } }
        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public int LeftHeight { get { return leftheight; } }
        public int RightHeight { get { return rightheight; } }

        public virtual void Dispose()
        {
            parent = null;
        }

        #region Expressions

        /// <summary>
        /// The term of the instruction at End: its unit's, else its mnemonic and operands.
        /// </summary>
        public virtual PLCStringBuilder ToNormalExpr()
        {
            PLCOriginInst inst = parent.Insts[end];
            if (inst.Inst?.ProtoType != null)
                return new PLCStringBuilder(new LadderChartNode(inst.Inst.ProtoType).Expr, inst.Inst.PrototypeID);
            List<string> args = new List<string>();
            for (int i = 1; inst[i].Length > 0; i++) args.Add(inst[i]);
            return new PLCStringBuilder(string.Format("{0}({1})", inst[0], string.Join(",", args)), end);
        }

        /// <summary>
        /// The block in series after leftexpr, which is left as it is.
        /// </summary>
        public virtual PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            PLCStringBuilder result = new PLCStringBuilder(leftexpr);
            result.Append(ToNormalExpr(), PLCStringBuilder.Operations.And);
            return result;
        }

        /// <summary>
        /// The outputs of the block with their conditions; a block of contacts has none.
        /// </summary>
        public virtual IList<PLCOutputExpr> ToOutputExprs()
        {
            return new List<PLCOutputExpr>();
        }

        public virtual IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            return new List<PLCOutputExpr>();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Lays the block out with its top-left cell at (left, top); a single cell by default.
        /// </summary>
        protected virtual void _Translate(LadderNetworkModel network, int top, int left)
        {
            width = 1;
            height = 1;
            leftheight = 0;
            rightheight = 0;
            linkheight = 0;
        }

        protected static void _Invoke_Translate(PLCInstBlock block, LadderNetworkModel network, int top, int left)
        {
            block._Translate(network, top, left);
        }

        /// <summary>
        /// Lays a block out and gives the cell a block in series after it starts at, drawing the
        /// line down to it when that is under the block's outputs.
        /// </summary>
        protected static void _Invoke_Link(PLCInstBlock block, LadderNetworkModel network, int top, int left, out int x, out int y)
        {
            _Invoke_Translate(block, network, top, left);
            x = left + block.width;
            y = top + block.rightheight;
            _VLine(network, x - 1, top + block.linkheight, y);
        }

        /// <summary>
        /// Places the unit of instruction id at (x, y): a copy of its prototype, else a unit of
        /// its mnemonic with its operands, which then becomes its prototype.
        /// </summary>
        protected LadderUnitModel _PlaceUnit(LadderNetworkModel network, int id, int x, int y)
        {
            PLCOriginInst origin = parent.Insts[id];
            LadderUnitModel prototype = origin.Inst?.ProtoType;
            LadderUnitModel unit;
            PLCInstFormat format;
            if (prototype != null)
            {
                XElement xele = new XElement("Unit");
                prototype.Save(xele);
                unit = LadderUnitModel.Create(network, xele);
            }
            else if (PLCOriginInst.FormatOfNames.TryGetValue(origin[0], out format) && format.Prototype != LadderUnitModel.Types.NULL)
            {
                unit = LadderUnitModel.Create(network, format.Prototype);
                unit.Parse(Enumerable.Range(1, unit.Children.Count).Select(i => origin[i]).ToArray(), true, true);
                if (origin.Inst != null) origin.Inst.ProtoType = unit;
            }
            else return null;
            unit.X = x;
            unit.Y = y;
            network.Add(unit);
            return unit;
        }

        /// <summary>
        /// Joins a block (upperheight rows, upperwidth wide) and the block under it (lowerwidth
        /// wide) in parallel at (left, top): each first row is drawn on to the wider width, and
        /// the rows are linked on both sides.
        /// </summary>
        protected void _Parallel(LadderNetworkModel network, int top, int left, int upperheight, int upperwidth, int lowerwidth)
        {
            width = Math.Max(upperwidth, lowerwidth);
            _HLine(network, left + upperwidth, left + width - 1, top);
            _HLine(network, left + lowerwidth, left + width - 1, top + upperheight);
            _VLine(network, left - 1, top, top + upperheight);
            _VLine(network, left + width - 1, top, top + upperheight);
            leftheight = rightheight = linkheight = 0;
        }

        /// <summary>
        /// Horizontal lines in the empty cells from x1 to x2 of row y.
        /// </summary>
        protected static void _HLine(LadderNetworkModel network, int x1, int x2, int y)
        {
            for (int x = x1; x <= x2; x++)
                if (network.GetChild(x, y) == null)
                    network.Add(new LadderUnitModel(network, LadderUnitModel.Types.HLINE) { X = x, Y = y });
        }

        /// <summary>
        /// A vertical line on the right of column x from row y1 down to row y2; none on the rail.
        /// </summary>
        protected static void _VLine(LadderNetworkModel network, int x, int y1, int y2)
        {
            if (x < 0) return;
            for (int y = y1; y < y2; y++)
                if (network.GetVLine(x, y) == null)
                    network.Add(new LadderUnitModel(network, LadderUnitModel.Types.VLINE) { X = x, Y = y });
        }

        #endregion
    }
}
