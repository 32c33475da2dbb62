namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The head of a function definition, "void Name(WORD* a)"; its body is the FuncBlock_Local
    /// that follows it.
    /// </summary>
    public class FuncBlock_FuncHeader : FuncBlock, IFuncBlock_Header, IFuncBlock_IsCommentable
    {
        private FuncModel funcmodel;

        public FuncBlock_FuncHeader(FuncBlockModel _model, FuncModel _funcmodel)
            : base(_model)
        {
            funcmodel = _funcmodel;
        }

        public FuncModel FuncModel
        {
            get { return funcmodel; }
        }

        public FuncBlock_Local Block
        {
            get;
            set;
        }

        public FuncBlock_Comment Comment
        {
            get;
            set;
        }

        public override void Dispose()
        {
            base.Dispose();
            Block = null;
            Comment = null;
        }
    }
}
