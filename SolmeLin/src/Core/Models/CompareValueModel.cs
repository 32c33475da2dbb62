/*
 * Snapshots one argument of a ladder unit for comparison: its local flag, offset, raw and shown
 * text, comment and format name. Nothing links back to the prototype, so later edits to the
 * original do not show here. The live value, store and value manager are all null. IsConstTime and
 * IsChild are always false, and no view, load or save takes effect.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel;

using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    public class CompareValueModel : IValueModel
    {
        public CompareValueModel(CompareUnitModel _parent, ValueModel _prototype)
        {
            this.parent = _parent;
            this.islocal = _prototype.IsLocal;
            this.offset = _prototype.Offset;
            this.text = _prototype.Text;
            this.showtext = _prototype.ShowText;
            this.comment = _prototype.Comment;
            // Only the format's name is kept, not the format object.
            this.fmtname = _prototype.Format.Name;
        }

        #region IDisposable
        private bool isdisposed;
        public bool IsDisposed
        {
            get { return isdisposed; }
        }

        /// <summary>
        /// A second call does nothing; the parent, shown text, comment and format name are dropped.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;

            this.parent = null;
            this.showtext = null;
            this.comment = null;
            this.fmtname = null;
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region IModel Members
        private CompareUnitModel parent;
        public CompareUnitModel Parent
        {
            get { return this.parent; }
        }

        IModel IModel.Parent
        {
            get { return this.Parent; }
        }
        #endregion

        #region IValueModel
        private bool islocal;
        public bool IsLocal
        {
            get { return this.islocal; }
        }

        private int offset;
        public int Offset
        {
            get { return this.offset; }
        }

        private string text;
        public string Text
        {
            get { return this.text; }
        }

        private string showtext;
        public string ShowText
        {
            get { return this.showtext; }
        }

        private string comment;
        public string Comment
        {
            get { return this.comment; }
        }

        private string fmtname;
        public string FormatName
        {
            get { return this.fmtname; }
        }

        public bool IsConstTime
        {
            get { return false; }
        }

        public bool IsChild
        {
            get { return false; }
        }

        /// <summary>
        /// A compare copy has no runtime value, so this and the next two members return null.
        /// </summary>
        object IValueModel.Value
        {
            get { return null; }
        }

        IValueStore IValueModel.Store
        {
            get { return null; }
        }

        IValueManager IValueModel.ValueManager
        {
            get { return null; }
        }

        IViewModel IModel.View
        {
            // 比较梯形图不绑定视图
            get { return null; }
            set { return; }
        }
        #endregion

        #region IModel Members
        /// <summary>
        /// Saving and loading do nothing for a snapshot.
        /// </summary>
        public void Save(XElement xele)
        {
        }

        public void Load(XElement xele)
        {
        }

        public void Save(BinaryWriter writer)
        {
        }

        public void Load(BinaryReader reader)
        {
        }
        #endregion
    }
}
