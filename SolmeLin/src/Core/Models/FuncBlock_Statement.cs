/*
 * A statement is recognised only by its text ending in a semicolon. The network header groups a
 * brief and a comment block, a local block and a numeric ID.
 */
using System;
using System.Linq;

namespace SolmeLin.Core.Models
{
    public class FuncBlock_Statement : FuncBlock
    {
        public FuncBlock_Statement(FuncBlockModel _model)
            : base(_model)
        {
        }

        public override string ToString()
        {
            return $"Statement::{Namespace:s}:{base.ToString()}";
        }

        public static bool TextSuit(String text)
        {
            // The length check comes first because Last() throws on an empty sequence. Any
            // whitespace after the ';' makes the test fail.
            return text.Length > 0 && text.Last() == ';';
        }
    }

    public class FuncBlock_NetworkHeader : FuncBlock, IFuncBlock_IsCommentable , IFuncBlock_Header
    {
        public FuncBlock_Comment Brief
        {
            get;
            set;
        }

        public FuncBlock_Comment Comment
        {
            get;
            set;
        }

        public FuncBlock_Local Block
        {
            get;
            set;
        }

        public int NetworkID
        {
            get;
            set;
        }

        public FuncBlock_NetworkHeader(FuncBlockModel _model)
            : base(_model)
        {

        }

        public override void Dispose()
        {
            base.Dispose();
            Comment = null;
            Block = null;
        }

        public override string ToString()
        {
            // The label "NetAsm" sets network headers apart from statements in the ToString
            // output.
            return $"NetAsm::{Namespace:s}:{base.ToString()}";
        }
    }
}
