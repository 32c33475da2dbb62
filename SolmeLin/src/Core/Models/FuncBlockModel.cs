using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A C source file of the project (function block): its code, the structure tree built from
    /// it, the functions it defines, and the editor showing it when open. A library block comes
    /// with the program and is not offered for new functions.
    /// </summary>
    public class FuncBlockModel : IFuncBlockModel
    {
        private static int keycount;

        private IProjectModel parent;
        private IFuncBlockViewModel view;
        private int keyid;
        private string name;
        private string code;
        private bool islibrary;
        private bool isdisposed;
        private List<string> folderpasswords;
        private FuncBlock_Root root;
        private List<FuncModel> funcs;

        public FuncBlockModel(IProjectModel _parent, string _name, bool _islibrary = false)
        {
            parent = _parent;
            keyid = ++keycount;
            name = _name;
            islibrary = _islibrary;
            folderpasswords = new List<string>();
            funcs = new List<FuncModel>();
            BuildAll(String.Empty);
        }

        #region Properties

        public IProjectModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }

        /// <summary>
        /// The open editor, null when the block is not open; linked both ways with its Core.
        /// </summary>
        public IFuncBlockViewModel View
        {
            get { return view; }
            set
            {
                if (view == value) return;
                IFuncBlockViewModel old = view;
                view = null;
                if (old != null && old.Core == this) old.Core = null;
                view = value;
                if (view != null && view.Core != this) view.Core = this;
            }
        }
        IViewModel IModel.View
        {
            get { return view; }
            set { View = (IFuncBlockViewModel)value; }
        }

        /// <summary>
        /// Identifies the block in a comparison with a copy of the project.
        /// </summary>
        public int KeyID { get { return keyid; } }

        public string Name
        {
            get { return name; }
            set { name = value; InvokePropertyChanged("Name"); }
        }

        /// <summary>
        /// The saved code. The editor's text is copied here by its users (the parameter models
        /// take it before reading); BuildAll sets it with the tree.
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public bool IsLibrary { get { return islibrary; } }

        public IEnumerable<string> FolderPasswords { get { return folderpasswords; } }

        public FuncBlock_Root Root { get { return root; } }

        /// <summary>
        /// The functions defined at the top level of the code, in order.
        /// </summary>
        public IEnumerable<FuncModel> Funcs { get { return funcs; } }

        public bool IsDisposed { get { return isdisposed; } }

        #endregion

        /// <summary>
        /// Takes the code and builds its tree and function list again.
        /// </summary>
        public void BuildAll(string _code)
        {
            code = _code ?? String.Empty;
            root?.Dispose();
            root = new FuncBlock_Root(this, code);
            funcs = root.Childrens.OfType<FuncBlock_FuncHeader>().Select(h => h.FuncModel).ToList();
            InvokePropertyChanged("Funcs");
        }

        /// <summary>
        /// The innermost block at an offset of the code.
        /// </summary>
        public FuncBlock GetBlock(int offset)
        {
            return root.Find(offset);
        }

        #region Save / Load

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("Name", name);
            xele.SetAttributeValue("IsLibrary", islibrary);
            xele.Add(new XElement("Code", code));
            foreach (string password in folderpasswords)
                xele.Add(new XElement("FolderPassword", password));
        }

        public void Load(XElement xele)
        {
            name = (string)xele.Attribute("Name") ?? String.Empty;
            islibrary = (bool?)xele.Attribute("IsLibrary") ?? false;
            folderpasswords.Clear();
            folderpasswords.AddRange(xele.Elements("FolderPassword").Select(e => e.Value));
            BuildAll((string)xele.Element("Code"));
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(name);
            writer.Write(islibrary);
            writer.Write(code);
            writer.Write(folderpasswords.Count);
            foreach (string password in folderpasswords)
                writer.Write(password);
        }

        public void Load(BinaryReader reader)
        {
            name = reader.ReadString();
            islibrary = reader.ReadBoolean();
            string _code = reader.ReadString();
            int count = reader.ReadInt32();
            folderpasswords.Clear();
            for (int i = 0; i < count; i++)
                folderpasswords.Add(reader.ReadString());
            BuildAll(_code);
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            root?.Dispose();
            root = null;
            funcs.Clear();
            parent = null;
            PropertyChanged = null;
        }

        #endregion
    }
}
