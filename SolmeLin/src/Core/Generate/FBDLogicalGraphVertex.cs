using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// One node of the diagram graph. BackEdges point to the nodes that feed this one, and
    /// NextEdges to the nodes it feeds. The expression is computed lazily and cached in expr, and
    /// Dispose releases the edges.
    /// </summary>
    public class FBDLogicalGraphVertex : IDisposable
    {
        #region Field
        private List<FBDLogicalGraphEdge> backedges;
        private List<FBDLogicalGraphEdge> nextedges;
        private Models.FBDUnitModel unit;
        private Models.FBDUnitModel unitnext;
        private Models.FBDValueModel val;
        private FBDLogicalExpression expr;
        private FBDLogicalExpressionEnumerator exprenum;
        private bool isgettingexpression;
        private FBDLogicalGraphError error;
        private int[] args;
        private int instindex;

        #endregion
        #region Constructor

        public FBDLogicalGraphVertex(Models.FBDUnitModel _unit, Models.FBDValueModel _val)
        {
            backedges = new List<FBDLogicalGraphEdge>();
            nextedges = new List<FBDLogicalGraphEdge>();
            unit = _unit;
            unitnext = null;
            val = _val;
            expr = null;
            error = null;
            args = new int[4];
            isgettingexpression = false;
            instindex = -1;
        }

        #endregion
        #region Dispose

        public void Dispose()
        {
            // The edge lists are null only after an earlier Dispose, so a second call does
            // nothing.
            if (backedges == null || nextedges == null)
            {
                return;
            }
            foreach (var lge in backedges)
            {
                lge.Dispose();
            }
            foreach (var lge in nextedges)
            {
                lge.Dispose();
            }
            exprenum?.Dispose();
            expr?.Dispose();
            backedges.Clear();
            nextedges.Clear();
            backedges = null;
            nextedges = null;
            unit = null;
            unitnext = null;
            val = null;
            expr = null;
            error = null;
            args = null;
            exprenum = null;
            expr = null;
            isgettingexpression = false;
        }

        #endregion
        #region Properties

        public IList<FBDLogicalGraphEdge> BackEdges { get { return backedges; } }
        public IList<FBDLogicalGraphEdge> NextEdges { get { return nextedges; } }
        public Models.FBDUnitModel Unit { get { return unit; } }
        public Models.FBDUnitModel UnitNext { get { return unitnext; } set { unitnext = value; } }
        public Models.FBDValueModel Val { get { return val; } }
        public FBDLogicalExpression Expr { get { return expr; } }
        public FBDLogicalExpressionEnumerator ExprEnum { get { return exprenum; } }
        public bool IsGettingExpression { get { return isgettingexpression; } }
        public FBDLogicalGraphError Error { get { return error; } }
        public int[] Args { get { return args; } }
        public int InstIndex { get { return instindex; } }

        #endregion
        #region Generate

        public FBDLogicalExpression GetExpression()
        {
            if (expr != null)
            {
                return expr;
            }
            if (error != null)
            {
                return null;
            }
            // Re-entering while this node's own expression is still being built means the back
            // edges form a cycle. The node is marked Short and every later call returns null
            // through the error check above.
            if (isgettingexpression)
            {
                error = FBDLogicalGraphError.Short;
                return null;
            }
            isgettingexpression = true;
            try
            {
                List<FBDLogicalExpression> exp1s = new List<FBDLogicalExpression>();
                List<FBDLogicalExpression> exp2s = new List<FBDLogicalExpression>();
                Models.FBDUnitModel lastunit = null;
                // Sorting by Unit puts edges that share a unit next to each other, so the loop
                // below can group them in one pass. The list itself is reordered, and GenInst and
                // GenOutput see the sorted order.
                backedges.Sort((lge0, lge1) => { return lge0.Unit.CompareTo(lge1.Unit); });
                foreach (var lge in backedges)
                {
                    FBDLogicalExpression exp = lge.From.GetExpression();
                    // An upstream error is copied onto this node, so a short anywhere before it
                    // ends the whole chain with null.
                    if (lge.From.Error != null)
                    {
                        error = lge.From.Error;
                        return null;
                    }
                    if (lge.Unit?.Type?.Shape == Models.Enum_FBDUnitShape.Block && lge.Unit?.Core?.Shape != Models.LadderUnitModel.Shapes.Output)
                    {
                        exp = FBDLogicalExpression.MergeUnit(exp, lge.Unit);
                    }
                    else if(lge.Unit?.Type?.IsRoutedBase() == true)
                    {
                        exp = FBDLogicalExpression.MergeUnit(exp, lge.Unit);
                    }
                    // When the unit changes, the finished group is closed. Edges into the same
                    // unit are merged with MergeIn, and the groups are later joined with MergeOr.
                    // For example, edges with units A, A, B give Or(In(A: e1, e2), In(B: e3)).
                    if (lastunit != null && lastunit != lge.Unit)
                    {
                        exp1s.Add(FBDLogicalExpression.MergeIn(exp2s, lastunit));
                        exp2s.Clear();
                    }
                    exp2s.Add(exp);
                    lastunit = lge.Unit;
                }
                // This closes the last group. It is skipped when there are no back edges.
                if (lastunit != null)
                {
                    exp1s.Add(FBDLogicalExpression.MergeIn(exp2s, lastunit));
                }
                if (exp1s.Count() > 0)
                {
                    expr = FBDLogicalExpression.MergeOr(exp1s);
                }
                else if (Val != null && Val.Text.Length > 0)
                {
                    expr = new FBDLogicalExpression(Val);
                }
                else
                {
                    expr = null;
                }
                return expr;
            }
            finally
            {
                // This runs on every exit path, including the early return on an upstream error,
                // so the next call can tell a real cycle from a finished attempt.
                isgettingexpression = false;
            }
        }

        /// <summary>
        /// args[0] is a per-node pass marker. 0 means ready, 1 means instructions were emitted or
        /// the pass ended, and 2 means outputs were collected. GenInst and GenOutput use it to
        /// visit each node once even when it is reached through several edges.
        /// </summary>
        public void GenInstStart()
        {
            GetExpression();
            args[0] = 0;
            if (expr != null)
            {
                exprenum = new FBDLogicalExpressionEnumerator(expr);
            }
        }

        public void GenInstEnd()
        {
            exprenum?.Dispose();
            expr?.Dispose();
            args[0] = 1;
            exprenum = null;
            expr = null;
        }

        /// <summary>
        /// This works depth-first. The nodes that feed this one are emitted first, so instructions
        /// follow data-flow order; then this node's circuit: its expression loaded, the blocks and
        /// pins it drives, and POP.
        /// </summary>
        public void GenInst(IList<PLCInstruction> insts)
        {
            if (args[0] >= 1)
            {
                return;
            }
            args[0] = 1;
            foreach (var lge in backedges)
            {
                lge.From.GenInst(insts);
            }
            List<Models.FBDUnitModel> units = _GetOutputUnits();
            List<Models.FBDValueModel> vals = _GetOutputValues();
            if (expr == null || units.Count + vals.Count == 0)
            {
                return;
            }
            _Load(expr, insts);
            foreach (var outunit in units)
            {
                insts.Add(Models.InstructionNetworkModel.NewInst(outunit.Core.InstName, outunit.Core));
            }
            foreach (var outval in vals)
            {
                insts.Add(new PLCInstruction(string.Format("OUT {0}", outval.Operand)) { FBDValue = outval });
            }
            // This is the instruction count after the node's outputs; it stays -1 for a node
            // that drives none.
            instindex = insts.Count();
            insts.Add(new PLCInstruction("POP"));
        }

        /// <summary>
        /// This mirrors GenInst but collects blocks instead of instructions. It uses marker 2, so
        /// it still runs after a GenInst pass has set 1.
        /// </summary>
        public void GenOutput(IList<Models.FBDUnitModel> outputs)
        {
            if (args[0] >= 2)
            {
                return;
            }
            args[0] = 2;
            foreach (var lge in backedges)
            {
                lge.From.GenOutput(outputs);
            }
            foreach (var outunit in _GetOutputUnits())
            {
                outputs.Add(outunit);
            }
            foreach (var outval in _GetOutputValues())
            {
                // A synthetic OUT unit is built for the routed value. Children[2] holds its
                // operand text.
                var fbdunit = Models.FBDUnitModel.Create(outval.Parent.Parent, Models.FBDUnitType.OUT, 0, 0);
                fbdunit.Children[2].Text = outval.Text;
                outputs.Add(fbdunit);
            }
        }

        /// <summary>
        /// The output blocks this node's line enables (each from the node of its first input),
        /// and the block with nothing to wire on its right that is emitted after it.
        /// </summary>
        private List<Models.FBDUnitModel> _GetOutputUnits()
        {
            List<Models.FBDUnitModel> units = nextedges
                .Where(lge => _IsOutput(lge.Unit) && lge.Unit.LGV0 == this)
                .Select(lge => lge.Unit).Distinct().ToList();
            if (unitnext != null && !units.Contains(unitnext))
            {
                units.Add(unitnext);
            }
            return units;
        }

        /// <summary>
        /// A direct OUT is added only for a routable output value that is free and named, and only
        /// once, through the edge from the block's first input (IOID 0) or from a compare block's
        /// own node.
        /// </summary>
        private List<Models.FBDValueModel> _GetOutputValues()
        {
            return backedges
                .Where(lge => lge.Val1?.Format?.IsOutput() == true && lge.Val1.Format.CanRoute &&
                    !lge.Val1.IsRouteOccupied && lge.Val1.Text.Length > 0 && (lge.Val0?.Format?.IOID ?? 0) == 0)
                .Select(lge => lge.Val1).Distinct().ToList();
        }

        private static bool _IsOutput(Models.FBDUnitModel unit)
        {
            return unit?.Core?.Shape == Models.LadderUnitModel.Shapes.Output ||
                unit?.Core?.Shape == Models.LadderUnitModel.Shapes.OutputRect;
        }

        /// <summary>
        /// Pushes an expression: a leaf's load form, the items of a node joined by its operator,
        /// or the one item a routed block acts on (INV, MEP and MEF act on the result so far;
        /// IMME and LD pass it on).
        /// </summary>
        private static void _Load(FBDLogicalExpression e, IList<PLCInstruction> insts)
        {
            if (e.Items.Count == 0)
            {
                _Leaf(e, PLCOriginInst.Actions.LD, insts);
                return;
            }
            _Load(e.Items[0], insts);
            if (e.Type?.IsRoutedBase() == true)
            {
                if (e.Type.PT != Models.LadderUnitModel.Types.NULL)
                {
                    insts.Add(Models.InstructionNetworkModel.NewInst(
                        Models.InstructionNetworkModel.Mnemonic(e.Unit.Core, PLCOriginInst.Actions.AND), e.Unit.Core));
                }
                return;
            }
            foreach (var item in e.Items.Skip(1))
            {
                _Join(e.Type, item, insts);
            }
        }

        /// <summary>
        /// Joins an item to the top of the stack: AND or OR of a leaf, or the item pushed and
        /// ANDB, ORB or XORB.
        /// </summary>
        private static void _Join(Models.FBDUnitType op, FBDLogicalExpression e, IList<PLCInstruction> insts)
        {
            bool isand = op == Models.FBDUnitType.AND;
            bool isor = op == Models.FBDUnitType.OR;
            if (e.Items.Count == 0 && (isand || isor) &&
                _Leaf(e, isand ? PLCOriginInst.Actions.AND : PLCOriginInst.Actions.OR, insts))
            {
                return;
            }
            _Load(e, insts);
            insts.Add(new PLCInstruction(isand ? "ANDB" : isor ? "ORB" : "XORB"));
        }

        /// <summary>
        /// A pin's text as LD, AND or OR; a block in the form of the action, a block with no load
        /// form as A2 and its series form. False if the block has no form of the action.
        /// </summary>
        private static bool _Leaf(FBDLogicalExpression e, PLCOriginInst.Actions action, IList<PLCInstruction> insts)
        {
            if (e.Val != null)
            {
                insts.Add(new PLCInstruction(string.Format("{0} {1}", action, e.Val.Operand)) { FBDValue = e.Val });
                return true;
            }
            Models.LadderUnitModel core = e.Unit?.Core;
            string name = core != null ? Models.InstructionNetworkModel.Mnemonic(core, action) : null;
            if (name == null && action == PLCOriginInst.Actions.LD && core != null)
            {
                insts.Add(new PLCInstruction("A2"));
                name = Models.InstructionNetworkModel.Mnemonic(core, PLCOriginInst.Actions.AND) ?? core.InstName;
            }
            if (name == null)
            {
                return false;
            }
            insts.Add(Models.InstructionNetworkModel.NewInst(name, core));
            return true;
        }

        #endregion
    }
}
