/*
 * Marks a parsed preprocessor block as one of six kinds. The kind is fixed at construction and
 * read through Type, which has no setter.
 */
using System;

namespace SolmeLin.Core.Models
{
    public class FuncBlock_Macro : FuncBlock
    {
        public enum Types
        {
            Include,
            Define,
            Pragma,
            Ifdef,
            Else,
            Endif
        }

        private Types type;

        public FuncBlock_Macro(FuncBlockModel _model, Types _type)
            : base(_model)
        {
            type = _type;
        }

        public Types Type
        {
            get { return type; }
        }
    }
}
