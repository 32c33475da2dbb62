/*
 * An SFC unit of type Null that can hold an expression model and only checks that an expression
 * tree returns the same type as that model's output.
 */
using SolmeLin.Utility;
using System;

namespace SolmeLin.Core.Models
{
    public class SFCUselessModel : SFCUnitModel
    {
        EXPRModel exprmodel;
        public SFCUselessModel(SFCLadderModel _parent) : base (_parent)
        {
            exprmodel = null;
        }

        public SFCUselessModel(EXPRModel _exprmodel):base(null)
        {
            exprmodel = _exprmodel;
        }

        public override void Dispose()
        {
            base.Dispose();
            exprmodel = null;
        }

        public EXPRModel EXPRModel
        {
            get { return exprmodel; }
        }

        /// <summary>
        /// Returns an error message when an expression model is attached and its OutputType differs
        /// from the tree's ReturnType; returning null means no objection, which is also the result
        /// when no model is attached.
        /// </summary>
        public override string AssertExpression(SFCExpression expr, SFCExprTree tree)
        {
            if (exprmodel != null && exprmodel.OutputType != tree.ReturnType)
                return "表达式返回类型不相符。";
            return null;
        }

        public override Types Type
        {
            get { return Types.Null; }
        }
    }
}
