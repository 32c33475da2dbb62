using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The signature of a C function defined in a function block: return type, name, typed
    /// arguments (the type without its '*', e.g. "WORD" for "WORD* a"), the attribute tags put
    /// before it (e.g. "[PLSRParams]") and its comment.
    /// </summary>
    public class FuncModel : IFuncModel
    {
        private string returntype;
        private string name;
        private string[] argtypes;
        private string[] argnames;
        private string attribute;
        private string comment;

        public FuncModel(string _returntype, string _name, string[] _argtypes, string[] _argnames, string _attribute, string _comment)
        {
            returntype = _returntype;
            name = _name;
            argtypes = _argtypes;
            argnames = _argnames;
            attribute = _attribute ?? String.Empty;
            comment = _comment ?? String.Empty;
        }

        public string ReturnType
        {
            get { return returntype; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Attribute
        {
            get { return attribute; }
        }

        public string Comment
        {
            get { return comment; }
        }

        public int ArgCount
        {
            get { return argtypes.Length; }
        }

        public string GetArgType(int i)
        {
            return argtypes[i];
        }

        public string GetArgName(int i)
        {
            return argnames[i];
        }
    }
}
