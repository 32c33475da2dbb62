/*
 * Holds a snapshot of a ladder diagram for comparison: the constructor copies the name, key,
 * brief, description, main flag and folder passwords from a LadderDiagramModel and wraps each of
 * its networks in a CompareNetworkModel. The ILadderDiagramModel members that describe editing
 * return fixed values, there is no instruction model, and the Save and Load methods have empty
 * bodies. The view is linked both ways through its Core property.
 */
using SolmeLin.Core.Files;
using SolmeLin.Shell.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using SEnum = SolmeLin.Shell.Models.LadderModes;

namespace SolmeLin.Core.Models
{
    public class CompareDiagramModel : ILadderDiagramModel
    {
        private bool isdisposed;
        private string name;
        private int keyid;
        private string brief;
        private string description;
        private bool ismainladder;
        private bool isexpand;
        private bool hdexpand;
        private List<CompareNetworkModel> children;
        private IProjectModel parent;

        public CompareDiagramModel(CompareProjectModel _parent, LadderDiagramModel _prototype)
        {
            parent = _parent;
            name = _prototype.Name;
            keyid = _prototype.KeyID;
            brief = _prototype.Brief;
            description = _prototype.Description;
            children = new List<CompareNetworkModel>();
            ismainladder = _prototype.IsMainLadder;
            // The field initializer has already created the list, and AddRange copies the entries,
            // so later changes to the prototype's list do not show here.
            folderpasswords.AddRange(_prototype.FolderPasswords);
            foreach (var network in _prototype.Children)
            {
                var item = new CompareNetworkModel(this, network);
                children.Add(item);
            }
        }

        public bool IsDisposed { get { return isdisposed; } }
        /// <summary>
        /// The flag makes a second call a no-op; each network is disposed before the fields are
        /// nulled, after which Children returns null.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            foreach (var child in children)
            {
                child.Dispose();
            }
            parent = null;
            name = null;
            brief = null;
            description = null;
            children = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }


        /// <summary>
        /// Unlike the other settable properties, Name raises no change notification.
        /// </summary>
        public string Name { get { return name; } set { name = value; } }
        public int KeyID { get { return keyid; } }
        public string Brief { get { return brief; } set { brief = value; InvokePropertyChanged("Brief"); } }
        public string Description { get { return description; } set { description = value; InvokePropertyChanged("Description"); } }
        public bool IsMainLadder { get { return ismainladder; } set { ismainladder = value; InvokePropertyChanged("IsMainLadder"); } }
        public bool IsExpand { get { return isexpand; } set { isexpand = value; InvokePropertyChanged("IsExpand"); } }
        public bool IsHeaderIsExpanded { get { return hdexpand; } set { hdexpand = value; InvokePropertyChanged("IsHeaderIsExpand"); } }
        /// <summary>
        /// Fixed answers: every snapshot reports the main-ladder type, edit mode and no comment
        /// mode, whatever the prototype was.
        /// </summary>
        public LadderTypes LadderType { get { return LadderTypes.Main; } }
        public SEnum LadderMode { get { return SEnum.Edit; } }
        public bool IsCommentMode { get { return false; } }

        public IList<CompareNetworkModel> Children { get { return children; } }
        IEnumerable<ILadderNetworkModel> ILadderDiagramModel.Children { get { return children; } }
        public IProjectModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }

        IViewModel view;
        public CompareDiagramViewModel View
        {
            get { return (CompareDiagramViewModel)view; }
            set
            {
                // The field is cleared before the old view's Core is reset and is set before the
                // new view's Core is assigned, and Core is only written when it differs. If a Core
                // setter assigns View back, the equality check ends the exchange instead of
                // looping.
                if (view == value) return;
                var _rgs = view;
                view = null;
                if (_rgs != null && _rgs.Core != null)
                {
                    _rgs.Core = null;
                }
                view = value;
                if (view != null && view.Core != this)
                {
                    view.Core = this;
                }
            }
        }

        IViewModel IModel.View
        {
            get { return View; }
            // The cast throws for a view model of any other type.
            set { View = (CompareDiagramViewModel)value; }
        }

        public ITextLineDiagramViewModel TextView { get { return View; } }


        ITextLineDiagramInfo textinfo;
        public ITextLineDiagramInfo TextInfo { get { return textinfo; } set { textinfo = value; } }




        /// <summary>
        /// A snapshot has no instruction model, so callers through the interface get null.
        /// </summary>
        IInstructionDiagramModel ILadderDiagramModel.Inst { get { return null; } }


        List<string> folderpasswords = new List<string>();
        public List<string> FolderPasswords { get { return folderpasswords; } }

        /// <summary>
        /// All four persistence methods leave their input untouched, so a snapshot is never written
        /// or read.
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
    }
}
