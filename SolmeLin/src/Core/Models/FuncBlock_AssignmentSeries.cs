using System.Collections.Generic;
using System.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A declaration of several variables ("int a, *b = 0;"); each declarator is a child.
    /// </summary>
    public class FuncBlock_AssignmentSeries : FuncBlock_Statement
    {
        public FuncBlock_AssignmentSeries(FuncBlockModel _model)
            : base(_model)
        {
        }

        public IEnumerable<FuncBlock_Assignment> Defines
        {
            get { return Childrens.OfType<FuncBlock_Assignment>(); }
        }
    }
}
