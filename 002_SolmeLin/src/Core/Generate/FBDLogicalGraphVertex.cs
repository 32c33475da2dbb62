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
        public bool IsGetttingExpression { get { return isgettingexpression; } }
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
        /// This works depth-first. Upstream output blocks are emitted before this node's own
        /// instruction, so instructions follow data-flow order.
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
                if (lge.Unit?.Core?.Shape == Models.LadderUnitModel.Shapes.Output ||
                    lge.Unit?.Core?.Shape == Models.LadderUnitModel.Shapes.OutputRect)
                {
                    lge.From.GenInst(insts);
                    insts.Add(new PLCInstruction(lge.Unit.Core.InstName, lge.Unit.Core));
                }
                // A direct OUT is added only for a routable output value that is free and named,
                // and only when the source value's IOID is 0.
                if (lge.Val1?.Format?.IsOutput() == true &&
                    lge.Val1?.Format?.CanRoute == true &&
                    !lge.Val1.IsRouteOccupied && lge.Val1.Text.Length > 0)
                {
                    if (lge.Val0?.Format?.IOID == 0)
                    {
                        insts.Add(new PLCInstruction(string.Format("OUT {0}", lge.Val1.Text)) { FBDValue = lge.Val1 });
                    }
                }
                // This is updated on each edge and ends as the instruction count after the last
                // back edge. It stays -1 when there are no back edges.
                instindex = insts.Count();
            }
            if (unitnext != null)
            {
                insts.Add(new PLCInstruction(unitnext.Core.InstName, unitnext.Core));
            }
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
                if (lge.Unit?.Core?.Shape == Models.LadderUnitModel.Shapes.Output ||
                    lge.Unit?.Core?.Shape == Models.LadderUnitModel.Shapes.OutputRect)
                {
                    lge.From.GenOutput(outputs);
                    outputs.Add(lge.Unit);
                }
                if (lge.Val1?.Format?.IsOutput() == true &&
                    lge.Val1?.Format?.CanRoute == true &&
                    !lge.Val1.IsRouteOccupied && lge.Val1.Text.Length > 0)
                {
                    if (lge.Val0?.Format?.IOID == 0)
                    {
                        // A synthetic OUT unit is built for the routed value. Children[2] holds
                        // its operand text.
                        var fbdunit = Models.FBDUnitModel.Create(lge.Val1.Parent.Parent, Models.FBDUnitType.OUT, 0, 0);
                        fbdunit.Children[2].Text = lge.Val1.Text;
                        outputs.Add(fbdunit);
                    }
                }
            }
            if (unitnext != null)
            {
                outputs.Add(unitnext);
            }
        }

        #endregion
    }
}
