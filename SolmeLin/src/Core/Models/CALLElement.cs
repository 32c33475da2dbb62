/*
 * Holds one argument slot of a CALL unit: its index into the called diagram's argument list and
 * the register text bound to it. The argument itself is looked up through the parent on each
 * access, so it follows whatever diagram the parent currently calls.
 */
using System;
using System.Linq;

namespace SolmeLin.Core.Models
{
    public class CALLElement : IDisposable
    {
        private CALLModel parent;
        private int id;
        private string register;
        private ValueModel model;

        public CALLElement(CALLModel _parent)
        {
            parent = _parent;
            register = string.Empty;
        }


        public void Dispose()
        {
            parent = null;
            register = null;
        }

        public CALLModel Parent { get { return parent; } }

        public int ID { get { return id; } set { id = value; } }
        public LadderDiagramArgument Argument
        {
            get
            {
                // Null when there is no parent or called diagram, or when the index is outside the
                // argument list; Name and Comment then fall back to "<null>" and empty text.
                if (parent?.Called == null || id < 0 || id >= parent.Called.Args.Count()) return null;
                return parent.Called.Args[id];
            }
        }

        public string Name
        {
            get
            {
                if (Argument == null) return "<null>";
                return string.Format("[{0}]{1}({2})", Argument.ValueType, Argument.Name, Argument.IOAccessables_S[Argument.IOAccessable_I]);
            }
        }

        public string Comment
        {
            get
            {
                if (Argument == null) return string.Empty;
                return Argument.Comment;
            }
        }
        public string Register { get { return register; } set { register = value; } }
        public ValueModel Model { get { return model; } set { model = value; } }
    }
}
