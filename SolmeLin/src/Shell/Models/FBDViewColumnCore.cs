using System;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// One column of the diagram (the data of an FBDViewColumn), with back-links to the canvas
    /// that shows it and to the text box placed in it.
    /// </summary>
    public class FBDViewColumnCore : IDisposable
    {
        private FBDDiagramViewModel parent;
        private int id;
        private FBDViewColumn view;
        private FBDViewTextBox textbox;

        public FBDViewColumnCore(FBDDiagramViewModel _parent, int _id)
        {
            parent = _parent;
            id = _id;
        }

        public void Dispose()
        {
            parent = null;
            view = null;
            textbox = null;
        }

        public FBDDiagramViewModel Parent { get { return parent; } }
        public int ID { get { return id; } }
        public FBDViewColumn View { get { return view; } set { view = value; } }
        public FBDViewTextBox TextBox { get { return textbox; } set { textbox = value; } }

        public FBDViewColumnCore Clone()
        {
            return new FBDViewColumnCore(parent, id);
        }

        public override string ToString()
        {
            return string.Format("FBDViewColumnCore {{ ID={0} }}", id);
        }
    }
}
