/*
 * Lays out an MPS … MRD … MPP fork and builds its logic expressions. The optional chain is laid
 * out first, and every branch then hangs from the cell the chain leads to, each one under the
 * last. For expressions, each branch is given the chain's result, or the incoming result when
 * there is no chain, as its leftexpr. The outputs gathered are the chain's own outputs followed by
 * those of each branch, in branch order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：分支 — MPS … MRD … MPP: branches that each go on from the result of the block on
    /// their left (chain; none in a branch of a fork, the incoming result). Nothing follows it.
    /// </summary>
    public class PLCInstBlock_Branch : PLCInstBlock
    {
        private PLCInstBlock chain;
        private List<PLCInstBlock> branches;

        public PLCInstBlock_Branch(InstructionNetworkModel _parent, PLCInstBlock _chain, IEnumerable<PLCInstBlock> _branches, int _mps, int _end)
            : base(_parent, _chain != null ? _chain.Start : _mps, _end)
        {
            chain = _chain;
            branches = _branches.ToList();
            // All() is true on an empty list, so a fork with no branches is as complete as its
            // chain. Validity also needs completeness, so an incomplete fork is never valid.
            iscomplete = (chain == null || chain.IsComplete) && branches.All(b => b.IsComplete);
            isvalid = iscomplete && (chain == null || chain.IsValid) && branches.All(b => b.IsValid);
        }

        public override Types Type
        {
            get { return Types.Branch; }
        }

        public PLCInstBlock Chain
        {
            get { return chain; }
        }

        public IList<PLCInstBlock> Branches
        {
            get { return branches; }
        }

        public override void Dispose()
        {
            chain?.Dispose();
            foreach (PLCInstBlock branch in branches)
                branch.Dispose();
            chain = null;
            branches.Clear();
            base.Dispose();
        }

        public override PLCStringBuilder ToNormalExpr()
        {
            return chain != null ? chain.ToNormalExpr() : new PLCStringBuilder(string.Empty, Start);
        }

        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            return chain != null ? chain.ToNormalExpr_Right(leftexpr) : new PLCStringBuilder(leftexpr);
        }

        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            List<PLCOutputExpr> result = chain.ToOutputExprs().ToList();
            foreach (PLCInstBlock branch in branches)
                result.AddRange(branch.ToOutputExpr_Right(chain.ToNormalExpr()));
            return result;
        }

        public override IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            List<PLCOutputExpr> result = chain != null ? chain.ToOutputExpr_Right(leftexpr).ToList() : new List<PLCOutputExpr>();
            // With no chain, ToNormalExpr_Right gives just a copy of leftexpr, so each branch
            // follows the incoming result directly.
            foreach (PLCInstBlock branch in branches)
                result.AddRange(branch.ToOutputExpr_Right(ToNormalExpr_Right(leftexpr)));
            return result;
        }

        /// <summary>
        /// The branches stand one under another from the cell the chain leads to, linked on
        /// their left.
        /// </summary>
        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            int x = _left, y = _top;
            if (chain != null) _Invoke_Link(chain, network, _top, _left, out x, out y);
            // The variable row steps down by each branch's height, and lastrow keeps the top row
            // of the last branch. For example, with branches of heights 2 and 1 from y=3, they sit
            // at rows 3 and 5, lastrow is 5 and row ends at 6.
            int row = y, lastrow = y;
            foreach (PLCInstBlock branch in branches)
            {
                _Invoke_Translate(branch, network, row, x);
                lastrow = row;
                row += branch.Height;
            }
            // This joins the branch tops on the left of column x, from y down to the last branch's
            // top row; _VLine stops before lastrow.
            _VLine(network, x - 1, y, lastrow);
            // The width counts only the chain, and the branches are left out of it. Zero
            // rightheight and linkheight mark the fork as ending the row, since nothing follows
            // it.
            width = x - _left;
            height = Math.Max(chain?.Height ?? 0, row - _top);
            rightheight = linkheight = 0;
        }
    }
}
