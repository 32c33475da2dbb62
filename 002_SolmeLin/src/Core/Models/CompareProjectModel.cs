using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    using Device;
    using SolmeLin.Shell.Models;
    using SolmeLin.Shell.Windows;
    using SolmeLin.Utility;
    using System.IO;
    using System.Xml.Linq;

    /// <summary>
    /// Read-only copy of a project for comparison. Scalar settings are copied, while diagrams,
    /// non-library function blocks and the Modbus table are wrapped in Compare models. Every other
    /// member returns null or a fixed value, and the edit, Load and Save methods do nothing.
    /// </summary>
    public class CompareProjectModel : IProjectModel
    {
        public CompareProjectModel(IProjectModel _prototype)
        {
            ifparent = _prototype.IFParent;
            version = _prototype.Version;
            device = _prototype.PLCDevice;
            password = _prototype.Password;
            pswdable = _prototype.PasswordIsEnable;
            ladderxcapacity = _prototype.LadderXCapacity;
            diagrams = new List<CompareDiagramModel>();
            funcblocks = new List<CompareFuncBlockModel>();
            // The cast requires the prototype's Modbus table to be a ModbusTableModel, or
            // construction throws InvalidCastException.
            modbus = new CompareModbusTableModel(this, (ModbusTableModel)_prototype.Modbus);
            foreach (LadderDiagramModel diagram in _prototype.Diagrams)
            {
                CompareDiagramModel cdiagram = new CompareDiagramModel(this, diagram);
                // If no diagram is marked main, MainDiagram stays null; if several are, the last
                // one wins.
                if (diagram.IsMainLadder)
                    maindiagram = cdiagram;
                diagrams.Add(cdiagram);
            }
            foreach (FuncBlockModel funcblock in _prototype.FuncBlocks)
            {
                // Library blocks are left out, which matches LibFuncBlock returning null and
                // Nolibrary returning true.
                if (funcblock.IsLibrary) continue;
                CompareFuncBlockModel cfuncblock = new CompareFuncBlockModel(this, funcblock);
                funcblocks.Add(cfuncblock);
            }
        }

        private bool isdisposed;

        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// Calling this again does nothing. Afterwards Diagrams, FuncBlocks and Modbus return null.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            foreach (CompareDiagramModel diagram in diagrams)
            {
                diagram.Dispose();
            }
            foreach (CompareFuncBlockModel funcblock in funcblocks)
            {
                funcblock.Dispose();
            }
            modbus?.Dispose();

            ifparent = null;
            device = null;
            password = null;
            diagrams = null;
            funcblocks = null;
            modbus = null;
        }

#pragma warning disable 67
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67

        protected void InvokePropertyChange(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        private IInteractionFacade ifparent;

        public IInteractionFacade IFParent { get { return ifparent; } }

        public IValueManager ValueManager { get { return ifparent?.ValueManager; } }

        private Version version;

        public Version Version { get { return version; } }

        private IPLCDevice device;

        public IPLCDevice PLCDevice { get { return device; } }

        private HMIType hmitype;

        public HMIType HMIType { get { return hmitype; } }

        private string password;

        /// <summary>
        /// Changing the password here affects only this copy, not the prototype.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
            }
        }

        private bool pswdable;

        public bool PasswordIsEnable
        {
            get { return pswdable; }
            set
            {
                pswdable = value;
            }
        }

        private int ladderxcapacity;

        public int LadderXCapacity { get { return ladderxcapacity; } }

        private CompareDiagramModel maindiagram;

        public ILadderDiagramModel MainDiagram { get { return maindiagram; } }

        private List<CompareDiagramModel> diagrams;

        public IEnumerable<ILadderDiagramModel> Diagrams { get { return diagrams; } }

        public IFuncBlockModel LibFuncBlock { get { return null; } }

        private List<CompareFuncBlockModel> funcblocks;

        public IEnumerable<IFuncBlockModel> FuncBlocks { get { return funcblocks; } }

        public IEnumerable<IFuncModel> Funcs { get { return null; } }

        public IEnumerable<IPLSBlockModel> PLSBlocks { get { return null; } }

        public IEnumerable<IPolylineSystemModel> Polylines { get { return null; } }

        private CompareModbusTableModel modbus;

        public CompareModbusTableModel Modbus { get { return modbus; } }
        /// <summary>
        /// Explicit implementation, so the public Modbus property can keep its concrete type.
        /// </summary>
        IModbusTableModel IProjectModel.Modbus { get { return Modbus; } }

        public IProjectPropertyParams Params { get { return null; } }

        public IMonitorDiagramModel PulseChart { get { return null; } }

        public IValueBrpoModel ValueBrpo { get { return null; } }

        public IValueLineModel ValueLine { get { return null; } }

        /// <summary>
        /// These modes are fixed whatever the prototype uses, and the setters discard their values.
        /// </summary>
        public LadderModes LadderMode { get { return LadderModes.Network; } }

        public Enum_FBDShowMode FBDShowMode { get { return Enum_FBDShowMode.Real; } set { } }

        public Enum_FBDLadderMode FBDLadderMode { get { return Enum_FBDLadderMode.FBD; } set { } }

        private bool iscommentmode;

        public bool IsCommentMode { get { return iscommentmode; } set { iscommentmode = value; } }

        /// <summary>
        /// Neither event is raised in this class.
        /// </summary>
        public event NotifyCollectionChangedEventHandler DiagramChanged;
        public event NotifyCollectionChangedEventHandler FuncBlockChanged;

        public bool Nolibrary { get { return true; } }

        /// <summary>
        /// A snapshot never reports edits, and the InvokeModify overloads below ignore their calls.
        /// </summary>
        public bool IsModified { get { return false; } }

        public void InvokeModify(IModel model)
        {

        }

        public void InvokeModify(IModel model, bool undo)
        {

        }

        IModel IModel.Parent { get { return null; } }

        IViewModel IModel.View
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public void InvokeModify(IWindow window)
        {
        }

        public void InvokeModify(IParams paras)
        {
        }

        public void Load(System.Xml.Linq.XElement xele)
        {
        }

        public void Load(BinaryReader reader)
        {
        }

        public void Save(System.Xml.Linq.XElement xele)
        {
        }

        public void Save(BinaryWriter writer)
        {
        }

        public bool IsRT1061 => false;

        public IDictionary<string, IFBDLabelTableItem> LabelTable => null;

        public IFBDLabelTableItem CreateLabel(string labelname)
        {
            return null;
        }

        public IFBDLabelTableItem RemoveLabel(string labelname)
        {
            return null;
        }

        public IFBDLabelTableItem RemoveLabel(string labelname, int refdelta)
        {
            return null;
        }

        public bool MoveLabel_Assert_Label(IFBDLabelTableItem item, string label)
        {
            return false;
        }

        public bool MoveLabel_Assert_Address(IFBDLabelTableItem item, string address)
        {
            return false;
        }

        public void MoveLabel_Begin(IFBDLabelTableItem item)
        {
        }

        public void MoveLabel_End(IFBDLabelTableItem item)
        {
        }

        public void LoadUnitSp(ILadderUnitModel unit)
        {
        }
    }
}
