/*
 * Holds the data behind one new function and its four argument slots for the function-block
 * dialog. FuncItemInfo keeps the name, the return type and a fixed array of four FuncArguInfo
 * slots. Each slot stores a type index into a shared table of type names, plus an argument name.
 * Both classes raise PropertyChanged on every set, so bound views and FuncItem can redraw. Dispose
 * drops the references back to the parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 向导中的“新函数名”选项。在ListBox中将UserControl绑定至改变量。
    /// </summary>
    public class FuncItemInfo : INotifyPropertyChanged, IDisposable
    {
        private CreateFuncBlockDialog parent;

        /// <summary>
        /// Starts with an empty handler, so the setters can raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }

        private string returntype;
        public string ReturnType
        {
            get => returntype;
            set
            {
                returntype = value;
                PropertyChanged(this, new PropertyChangedEventArgs("ReturnType"));
            }
        }

        /// <summary>
        /// Always has exactly four slots until Dispose sets it to null. Readers index 0 to 3
        /// without checking the length.
        /// </summary>
        private FuncArguInfo[] children;
        public IList<FuncArguInfo> Children => children;

        public FuncItemInfo(CreateFuncBlockDialog _parent, string _name)
        {
            parent = _parent;
            name = _name;
            returntype = "void";
            // A new function has the arguments WORD W and BIT B, and the last two slots are empty.
            // A slot with type 0 ends the argument list for the code that reads it.
            children = new FuncArguInfo[]
                {
                    new FuncArguInfo(this, 2, "W"),
                    new FuncArguInfo(this, 1, "B"),
                    new FuncArguInfo(this, 0, ""),
                    new FuncArguInfo(this, 0, ""),
                };
        }

        public void Dispose()
        {
            foreach (var child in children)
                child?.Dispose();
            parent = null;
            children = null;
        }

        public CreateFuncBlockDialog Parent => parent;
    }

    public class FuncArguInfo : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Index 0 is the empty name, which marks an unused slot. TypeID must stay between 0 and 6,
        /// because TypeName indexes this table directly.
        /// </summary>
        private static readonly string[] argutypenames = new[] { "", "BIT", "WORD", "DWORD", "FLOAT", "UWORD", "UDWORD" };

        FuncItemInfo parent;
        public FuncItemInfo Parent => parent;
        
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        private int typeid;
        public int TypeID
        {
            get => typeid;
            set
            {
                typeid = value;
                PropertyChanged(this, new PropertyChangedEventArgs("TypeID"));
            }
        }

        public string TypeName => argutypenames[typeid];
        public string[] ArguTypeNames => argutypenames;

        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }

        public FuncArguInfo(FuncItemInfo _parent, int _typeid, string _name)
        {
            parent = _parent;
            typeid = _typeid;
            name = _name;
        }

        public void Dispose()
        {
            parent = null;
        }
    }
}
