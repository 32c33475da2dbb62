/*
 * Builds expressions and output-expression lists for composite ladder instruction blocks. One kind
 * extends a single inner block with the instruction at its End, one joins two inner blocks, and
 * one holds the part to the right of an ORB. Each constructor derives its complete and valid flags
 * from its children. Expression building recurses into the children and joins their results with
 * And or Or, chosen by Type. The _Right variants pass an expression coming from the left down to
 * the leftmost child only, and Dispose releases the children before calling base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SolmeLin.Core.Models;
using SolmeLin.Global;

using PropertyResources = SolmeLin.Properties.Resources;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：串联
    /// </summary>
    public abstract class PLCInstBlock_Union : PLCInstBlock
    {
        /// <summary>
        /// Inner block that the instruction at End is joined to; when it is null the block stays
        /// incomplete and invalid.
        /// </summary>
        protected PLCInstBlock left;

        #region
        public PLCInstBlock Left
        {
            get { return left; }
        }
        #endregion

        /// <summary>
        /// Completeness and validity depend only on the left block; the instruction at End does not
        /// affect either flag here.
        /// </summary>
        protected PLCInstBlock_Union(InstructionNetworkModel _parent, int _start, int _end, PLCInstBlock _left)
            : base(_parent, _start, _end)
        {
            left = _left;
            iscomplete = left != null && left.IsComplete;
            isvalid = iscomplete && left.IsValid;
        }

        /// <summary>
        /// Children are disposed before base, and the reference is cleared so a second Dispose
        /// skips the already disposed block.
        /// </summary>
        public override void Dispose()
        {
            if (left != null) left.Dispose();
            left = null;
            base.Dispose();
        }

        /// <summary>
        /// Joins the left block's expression with the expression of the instruction at End, using
        /// the operator that Type selects.
        /// </summary>
        public override PLCStringBuilder ToNormalExpr()
        {
            PLCOriginInst op_inst = Parent.Insts[End];
            // An instruction with no parsed Inst, or an Inst with no prototype, falls back to the
            // base implementation.
            LadderUnitModel op_unit = op_inst.Inst != null ? op_inst.Inst.ProtoType : default(LadderUnitModel);
            if (op_unit == null)
                return base.ToNormalExpr();
            LadderChartNode node = new LadderChartNode(op_unit);
            // Copies PrototypeID into the node, so the expression carries the number that the
            // network assigns while building output expressions.
            node.ID = op_inst.Inst.PrototypeID;
                        
            PLCStringBuilder result = Left != null ? Left.ToNormalExpr() : null;
            PLCStringBuilder rightstr = new PLCStringBuilder(node.Expr, node.ID);
            // Example: left gives "X0", End gives "X1", Type And gives X0 AND X1. And_Right and
            // Or_Right with no left return just X1. Any other Type returns only the End
            // instruction's expression and drops left.
            switch (Type)
            {
                case Types.And:
                    result.Append(rightstr, PLCStringBuilder.Operations.And);
                    return result;
                case Types.Or:
                    result.Append(rightstr, PLCStringBuilder.Operations.Or);
                    return result;
                case Types.And_Right:
                    if (left == null)
                        return rightstr;
                    result.Append(rightstr, PLCStringBuilder.Operations.And);
                    return result;
                case Types.Or_Right:
                    if (left == null)
                        return rightstr;
                    result.Append(rightstr, PLCStringBuilder.Operations.Or);
                    return result;
                default:
                    return rightstr;
            }
        }

        /// <summary>
        /// Works like ToNormalExpr, but leftexpr goes down through the left block so the incoming
        /// expression ends up leftmost; the End instruction's own expression is built without it.
        /// </summary>
        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            PLCOriginInst op_inst = Parent.Insts[End];
            LadderUnitModel op_unit = op_inst.Inst != null ? op_inst.Inst.ProtoType : default(LadderUnitModel);
            if (op_unit == null)
                return base.ToNormalExpr_Right(leftexpr);
            LadderChartNode node = new LadderChartNode(op_unit);
            node.ID = op_inst.Inst.PrototypeID;

            PLCStringBuilder result = Left != null ? Left.ToNormalExpr_Right(leftexpr) : null;
            PLCStringBuilder rightstr = new PLCStringBuilder(node.Expr, node.ID);
            switch (Type)
            {
                case Types.And:
                    result.Append(rightstr, PLCStringBuilder.Operations.And);
                    return result;
                case Types.Or:
                    result.Append(rightstr, PLCStringBuilder.Operations.Or);
                    return result;
                case Types.And_Right:
                    if (left == null)
                        return rightstr;
                    result.Append(rightstr, PLCStringBuilder.Operations.And);
                    return result;
                case Types.Or_Right:
                    if (left == null)
                        return rightstr;
                    result.Append(rightstr, PLCStringBuilder.Operations.Or);
                    return result;
                default:
                    return rightstr;
            }
        }

        /// <summary>
        /// Output expressions come only from the left block; the instruction at End adds none here.
        /// </summary>
        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            return left.ToOutputExprs();
        }

        public override IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            return left.ToOutputExpr_Right(leftexpr);
        }
    }

    /// <summary>
    /// 指令块：并联
    /// </summary>
    public abstract class PLCInstBlock_Double : PLCInstBlock
    {
        /// <summary>
        /// The two parallel branches; both must be complete for this block to be complete.
        /// </summary>
        protected PLCInstBlock left;
        protected PLCInstBlock right;

        #region
        public PLCInstBlock Left
        {
            get { return left; }
        }

        public PLCInstBlock Right
        {
            get { return right; }
        }
        #endregion

        protected PLCInstBlock_Double(InstructionNetworkModel _parent, int _start, int _end, PLCInstBlock _left, PLCInstBlock _right)
            : base(_parent, _start, _end)
        {
            left = _left;
            right = _right;
            iscomplete = left != null && right != null && left.IsComplete && right.IsComplete;
            isvalid = iscomplete && left.IsValid && right.IsValid;
        }

        public override void Dispose()
        {
            if (left != null) left.Dispose();
            if (right != null) right.Dispose();
            left = null;
            right = null;
            base.Dispose();
        }

        /// <summary>
        /// Evaluates both branches. AndBack joins them with And and OrBack with Or, appending the
        /// right result onto leftRes and returning leftRes. Any other Type returns the right branch
        /// alone.
        /// </summary>
        public override PLCStringBuilder ToNormalExpr()
        {
            PLCStringBuilder leftRes = Left.ToNormalExpr();
            PLCStringBuilder rightRes = Right.ToNormalExpr();
            switch (Type)
            {
                case Types.AndBack:
                    leftRes.Append(rightRes, PLCStringBuilder.Operations.And);
                    return leftRes;
                case Types.OrBack:
                    leftRes.Append(rightRes, PLCStringBuilder.Operations.Or);
                    return leftRes;
                default:
                    return rightRes;
            }
        }

        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            // Only the left branch receives leftexpr; the right branch is a separate branch and is
            // built without it.
            PLCStringBuilder leftRes = Left.ToNormalExpr_Right(leftexpr);
            PLCStringBuilder rightRes = Right.ToNormalExpr();
            switch (Type)
            {
                case Types.AndBack:
                    leftRes.Append(rightRes, PLCStringBuilder.Operations.And);
                    return leftRes;
                case Types.OrBack:
                    leftRes.Append(rightRes, PLCStringBuilder.Operations.Or);
                    return leftRes;
                default:
                    return rightRes;
            }
        }

        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            IList<PLCOutputExpr> leftResult = left.ToOutputExprs();
            IList<PLCOutputExpr> rightResult = right.ToOutputExprs();
            // Reuses the left list when it already is a List, so the right results are appended to
            // the list the left child returned rather than to a copy.
            List<PLCOutputExpr> result = leftResult is List<PLCOutputExpr> ? (List<PLCOutputExpr>)leftResult : leftResult.ToList();
            result.AddRange(rightResult);
            return result;
        }

        public override IList<PLCOutputExpr> ToOutputExpr_Right(PLCStringBuilder leftexpr)
        {
            IList<PLCOutputExpr> leftResult = left.ToOutputExpr_Right(leftexpr);
            IList<PLCOutputExpr> rightResult = right.ToOutputExprs();
            // Same concatenation as ToOutputExprs: left results first, then right, with leftexpr
            // given only to the left branch.
            List<PLCOutputExpr> result = leftResult is List<PLCOutputExpr> ? (List<PLCOutputExpr>)leftResult : leftResult.ToList();
            result.AddRange(rightResult);
            return result;
        }
    }

    /// <summary>
    /// 指令块：ORB右边的部分
    /// </summary>
    public class PLCInstBlock_OrBack_Right : PLCInstBlock
    {
        /// <summary>
        /// Block that comes before the ORB; this block's span extends one instruction past it.
        /// </summary>
        protected PLCInstBlock right;

        #region
        public override Types Type
        {
            get { return Types.OrBack_Right; }
        }

        public PLCInstBlock Right
        {
            get { return right; }
        }
        #endregion

        /// <summary>
        /// The span is right.Start to right.End + 1, so End points at the instruction after the
        /// right block; a null right gives the span 0 to 0.
        /// </summary>
        public PLCInstBlock_OrBack_Right(InstructionNetworkModel _parent, PLCInstBlock _right)
            : base(_parent, _right != null ? _right.Start : 0, _right != null ? _right.End + 1 : 0)
        {
            right = _right;
            iscomplete = right != null && right.IsComplete;
            isvalid = iscomplete && right.IsValid;

            // ORB后续不能有指令了，最后一个指令也必定是ORB
            if (IsValid)
            {
                //此时需要报错并将合法性置false
                isvalid = false;
                // Because End is right.End + 1, the error is marked on the instruction immediately
                // after the parsed right part.
                PLCOriginInst link = Parent.Insts[End];
                link.Status = PLCOriginInst.STATUS_ERROR;
                link.Message = PropertyResources.InstError_ORBRight;
            }
        }

        public override void Dispose()
        {
            if (right != null) right.Dispose();
            right = null;
            base.Dispose();
        }

        /// <summary>
        /// The right block is translated first at the same position, then this block takes exactly
        /// its width and heights.
        /// </summary>
        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            _Invoke_Translate(Right, network, _top, _left);
            base._Translate(network, _top, _left);
            width = right.Width;
            height = right.Height;
            leftheight = right.LeftHeight;
            rightheight = right.RightHeight;
        }

        public override PLCStringBuilder ToNormalExpr()
        {
            return right.ToNormalExpr();
        }

        /// <summary>
        /// Produces leftexpr OR right; for example, leftexpr A and right B give A OR B.
        /// </summary>
        public override PLCStringBuilder ToNormalExpr_Right(PLCStringBuilder leftexpr)
        {
            PLCStringBuilder rightres = right.ToNormalExpr();
            PLCStringBuilder result = new PLCStringBuilder(leftexpr);
            result.Append(rightres, PLCStringBuilder.Operations.Or);
            return result;
        }

        /// <summary>
        /// Output expressions come only from the right block.
        /// </summary>
        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            return right.ToOutputExprs();
        }
    }
}
