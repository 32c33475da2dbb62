/*
 * Wraps a ladder expression unit whose first argument holds the expression text. Every constructor
 * pairs the unit with a placeholder SFC unit that hosts the parsed expression, and the parsed form
 * stays null until Compile runs. Errors reports the parser's errors, or an empty set when nothing
 * is compiled. OutputType maps the four expression variants to a result value type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel;

using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    public class EXPRModel : LadderUnitModel
    {
        public EXPRModel(LadderNetworkModel _parent, LadderUnitModel.Types _type) : base(_parent, _type)
        {
            this.virtsfc = new SFCUselessModel(this);
            this.expr = null;
        }

        public EXPRModel(LadderNetworkModel _parent, XElement _xele) : base(_parent, _xele)
        {
            this.virtsfc = new SFCUselessModel(this);
            this.expr = null;
        }

        public EXPRModel(LadderNetworkModel _parent, BinaryReader _br, int _attrlen, string _type) : base(_parent, _br, _attrlen, _type)
        {
            this.virtsfc = new SFCUselessModel(this);
            this.expr = null;
        }

        public EXPRModel(LadderNetworkModel _parent, LadderUnitHeader _header) : base(_parent, _header)
        {
            this.virtsfc = new SFCUselessModel(this);
            this.expr = null;
        }

        #region IDisposable
        public override void Dispose()
        {
            // Returns early once disposed, so the expression and its host are released only once.
            if (this.IsDisposed) return;

            // The expression is disposed before its host, and both before the base release.
            this.expr?.Dispose();
            this.virtsfc?.Dispose();
            this.expr = null;
            this.virtsfc = null;

            base.Dispose();
        }
        #endregion

        #region INotifyPropertyChanged Members
        private SFCUnitModel virtsfc;

        private SFCExpression expr;
        public SFCExpression Expr
        {
            get { return this.expr; }
        }

        public IEnumerable<SFCExprError> Errors
        {
            get
            {
                IEnumerable<SFCExprError> errors = this.expr?.Errors;
                // An empty array instead of null lets callers enumerate before the first Compile.
                return errors ?? new SFCExprError[0];
            }
        }
        #endregion

        #region IModelUnSpecific Members
        public ValueModel.Types OutputType
        {
            get
            {
                switch (this.Type)
                {
                    case LadderUnitModel.Types.EXPR:
                        return ValueModel.Types.WORD;
                    case LadderUnitModel.Types.EXPRD:
                        return ValueModel.Types.DWORD;
                    case LadderUnitModel.Types.EXPRF:
                        return ValueModel.Types.FLOAT;
                    case LadderUnitModel.Types.EXPRB:
                        return ValueModel.Types.BOOL;
                    // Any other type falls back to WORD, the same as plain EXPR.
                    default:
                        return ValueModel.Types.WORD;
                }
            }
        }

        public void Compile()
        {
            // The previous parse is released before the new one replaces it, so recompiling after
            // an edit leaves one live expression.
            this.expr?.Dispose();
            // Needs at least one argument; the text of argument 0 is parsed with the placeholder
            // unit as host.
            this.expr = new SFCExpression(this.virtsfc, this.Children[0].Text);
        }
        #endregion
    }
}
