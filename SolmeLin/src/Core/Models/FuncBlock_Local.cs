using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A braced scope. The body of a function knows its header, and holds the function's
    /// parameters as assignments that stand in the header's text.
    /// </summary>
    public class FuncBlock_Local : FuncBlock
    {
        private FuncBlock_FuncHeader funcheader;
        private List<FuncBlock_Assignment> virtualassigns;

        public FuncBlock_Local(FuncBlockModel _model)
            : base(_model)
        {
            virtualassigns = new List<FuncBlock_Assignment>();
        }

        /// <summary>
        /// Null unless this scope is the body of a function.
        /// </summary>
        public FuncBlock_FuncHeader FuncHeader
        {
            get { return funcheader; }
            internal set { funcheader = value; }
        }

        public IEnumerable<FuncBlock_Assignment> VirtualAssigns
        {
            get { return virtualassigns; }
        }

        internal IList<FuncBlock_Assignment> VirtualAssignList
        {
            get { return virtualassigns; }
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (FuncBlock_Assignment assign in virtualassigns)
                assign.Dispose();
            virtualassigns.Clear();
            funcheader = null;
        }
    }
}
