/*
 * Node types for control-flow parts of parsed code. The for, while and if headers hold their
 * clauses as FuncBlock_Statement references. FuncBlock_Return is a statement recognised by its
 * leading keyword. Each header's Dispose runs the base disposal first and then clears its own
 * statement references.
 */
namespace SolmeLin.Core.Models
{
    public class FuncBlock_Keyword : FuncBlock
    {
        public FuncBlock_Keyword(FuncBlockModel _model)
            : base(_model)
        {
        }
    }

    public class FuncBlock_ForHeader : FuncBlock
    {
        /// <summary>
        /// Start, Cond and Next are the three clauses of a for header. Nothing in this class fills
        /// them; they are assigned from outside.
        /// </summary>
        public FuncBlock_Statement Start
        {
            get;
            set;
        }

        public FuncBlock_Statement Cond
        {
            get;
            set;
        }

        public FuncBlock_Statement Next
        {
            get;
            set;
        }

        public FuncBlock_ForHeader(FuncBlockModel _model)
            : base(_model)
        {

        }

        /// <summary>
        /// The base disposal runs before the clause references are set to null, so the header stops
        /// pointing at those statements only after the base cleanup is done.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Start = null;
            Cond = null;
            Next = null;
        }
    }

    public class FuncBlock_WhileHeader : FuncBlock
    {
        public FuncBlock_Statement Cond
        {
            get;
            set;
        }

        public FuncBlock_WhileHeader(FuncBlockModel _model)
            : base(_model)
        {

        }

        public override void Dispose()
        {
            base.Dispose();
            Cond = null;
        }
    }

    public class FuncBlock_WhileEnd : FuncBlock
    {
        /// <summary>
        /// Like the while header, the end block keeps a single condition statement.
        /// </summary>
        public FuncBlock_Statement Cond
        {
            get;
            set;
        }

        public FuncBlock_WhileEnd(FuncBlockModel _model)
            : base(_model)
        {

        }

        public override void Dispose()
        {
            base.Dispose();
            Cond = null;
        }
    }

    public class FuncBlock_IfHeader : FuncBlock
    {
        public FuncBlock_Statement Cond
        {
            get;
            set;
        }

        public FuncBlock_IfHeader(FuncBlockModel _model)
            : base(_model)
        {

        }

        public override void Dispose()
        {
            base.Dispose();
            Cond = null;
        }
    }

    public class FuncBlock_Return : FuncBlock_Statement
    {
        public FuncBlock_Return(FuncBlockModel _model)
            : base(_model)
        {

        }

        /// <summary>
        /// The pattern needs no word boundary after "return", so text such as "returnCode = 1;"
        /// also matches.
        /// </summary>
        public static bool TextSuit(string text)
        {
            return regex.Match(text).Success;
        }

        /// <summary>
        /// The pattern is built and compiled once per type and shared by every TextSuit call.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\s*return", System.Text.RegularExpressions.RegexOptions.Compiled);
    }
}
