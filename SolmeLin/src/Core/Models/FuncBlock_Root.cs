/*
 * The root block spans the whole text: IndexStart is 0, IndexEnd is text.Length, and the namespace
 * is empty. It then calls Build over indexes 0 through text.Length - 1.
 */
using System;

namespace SolmeLin.Core.Models
{
    public class FuncBlock_Root : FuncBlock
    {
        public FuncBlock_Root(FuncBlockModel _model, String text) : base(_model)
        {
            IndexStart = 0;
            IndexEnd = text.Length;
            Namespace = String.Empty;
            Build(text, 0, text.Length - 1, 0);
        }
        
        public override string ToString()
        {
            return "Root:" + base.ToString();
        }
    }
}
