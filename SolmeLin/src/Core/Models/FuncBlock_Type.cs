/*
 * Type nodes share IFuncBlock_Type, so a typedef can refer to any of them by name. The kinds are
 * plain names, pointer types with a level, and struct and enum blocks that are also local blocks.
 * A typedef links one old type to a sequence of new types, and it holds a comment block.
 */
using System;
using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    public interface IFuncBlock_Type
    {
        String Name
        {
            get;
        }
    }

    public class FuncBlock_TypeName : FuncBlock, IFuncBlock_Type
    {
        private String name;

        public FuncBlock_TypeName(FuncBlockModel _model , String _name)
            : base(_model)
        {
            name = _name;
        }

        public String Name
        {
            get { return name; }
        }
    }

    public class FuncBlock_PointerTypename : FuncBlock, IFuncBlock_Type
    {
        /// <summary>
        /// The level is stored as given; the constructor does not check its range.
        /// </summary>
        private int level;
        private String name;

        public int Level
        {
            get { return level; }
        }

        public String Name
        {
            get { return name; }
        }

        public FuncBlock_PointerTypename(FuncBlockModel _model , int _level , String _name)
            : base(_model)
        {
            level = _level;
            name = _name;
        }
    }

    /// <summary>
    /// Because Struct and Enum derive from FuncBlock_Local, they are local blocks that also expose
    /// a name through IFuncBlock_Type.
    /// </summary>
    public class FuncBlock_Struct : FuncBlock_Local ,IFuncBlock_Type
    {
        private String name;

        public FuncBlock_Struct(FuncBlockModel _model , String _name)
            : base(_model)
        {
            name = _name;
        }

        public String Name
        {
            get { return name; }
        }
    }

    public class FuncBlock_Enum : FuncBlock_Local, IFuncBlock_Type
    {
        private String name;

        public FuncBlock_Enum(FuncBlockModel _model, String _name)
            : base(_model)
        {
            name = _name;
        }

        public String Name
        {
            get { return name; }
        }
    }

    public class FuncBlock_Typedef : FuncBlock, IFuncBlock_IsCommentable
    {
        public FuncBlock_Typedef(FuncBlockModel _model)
            : base(_model)
        {

        }

        public FuncBlock_Comment Comment
        {
            get;
            set;
        }

        public IFuncBlock_Type OldType
        {
            get;
            set;
        }

        /// <summary>
        /// The property keeps whatever sequence is assigned. If that sequence is a lazy query, it
        /// runs again each time it is enumerated.
        /// </summary>
        public IEnumerable<IFuncBlock_Type> NewTypes
        {
            get;
            set;
        }
    }
}
