namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A declaration of one variable ("int x = 1;"), or one declarator of a series.
    /// </summary>
    public class FuncBlock_Assignment : FuncBlock_Statement
    {
        private string name;

        public FuncBlock_Assignment(FuncBlockModel _model, string _name)
            : base(_model)
        {
            name = _name;
        }

        public string Name
        {
            get { return name; }
        }
    }
}
