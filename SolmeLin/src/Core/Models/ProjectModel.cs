/*
 * Holds the whole project as the root of its model tree, which includes the ladder diagrams, C
 * function blocks, Modbus table, value manager and property parameters. Changes reported through
 * InvokeModify set IsModified, while Load resets it without raising an event. Saving and loading
 * walk the same parts in a fixed order for XML and for binary. Loading reads function blocks
 * before diagrams, then relinks every unit once all of them exist. The FBD label table keeps a
 * reference count per entry, and renaming an entry uses the MoveLabel_Assert checks, then
 * MoveLabel_Begin, then MoveLabel_End.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Device;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The open PLC project: its diagrams (the main program first), property pages, password and
    /// the address comments of its value manager. Any change of its models marks it modified.
    /// </summary>
    public class ProjectModel : IProjectModel, INotifyPropertyChanged, IDisposable
    {
        private IInteractionFacade ifparent;
        private IValueManager valuemanager;
        private Version version;
        private string password;
        private bool passwordisenable;
        private int ladderxcapacity;
        private bool isrt1061;
        private bool ismodified;
        private bool isdisposed;
        private ProjectPropertyParams projectparams;
        private ObservableCollection<LadderDiagramModel> diagrams;
        private ObservableCollection<FuncBlockModel> funcblocks;
        private IValueBrpoModel valuebrpo;
        private ModbusTableModel modbus;
        private IViewModel view;

        /// <summary>
        /// A new project with an empty main program of one network; it shares the façade's value
        /// manager.
        /// </summary>
        public ProjectModel(IInteractionFacade _ifparent)
        {
            ifparent = _ifparent;
            // With no façade, the project gets a ValueManager of its own instead of sharing one.
            valuemanager = ifparent?.ValueManager ?? new ValueManager();
            version = new Version(1, 0);
            password = string.Empty;
            ladderxcapacity = 12;
            projectparams = new ProjectPropertyParams();
            diagrams = new ObservableCollection<LadderDiagramModel>();
            valuebrpo = new ValueBrpoModel();
            // Created once with this project as parent and kept until Dispose; Clear leaves it
            // alone, and its own Load refills it.
            modbus = new ModbusTableModel(this);
            LadderDiagramModel main = new LadderDiagramModel(this, "Main") { IsMainLadder = true };
            main.AddNMore(0, 1);
            diagrams.Add(main);
            // Unlike the diagrams, a new project starts with no function block.
            funcblocks = new ObservableCollection<FuncBlockModel>();
        }

        #region Properties

        public IInteractionFacade IFParent { get { return ifparent; } }
        public IValueManager ValueManager { get { return valuemanager; } }
        IModel IModel.Parent { get { return null; } }
        public IViewModel View { get { return view; } set { view = value; } }
        public Version Version { get { return version; } }

        /// <summary>
        /// The PLC model selected in the application.
        /// </summary>
        public IPLCDevice PLCDevice { get { return DeviceManager.GetPLCDeviceManager().SelectDevice; } }

        public string Password
        {
            get { return password; }
            // A null password is stored as empty, so Save never writes null from here; each change
            // also marks the project modified.
            set { password = value ?? string.Empty; InvokeModify("Password"); }
        }

        public bool PasswordIsEnable
        {
            get { return passwordisenable; }
            set { passwordisenable = value; InvokeModify("PasswordIsEnable"); }
        }

        /// <summary>
        /// Columns of a ladder row, the last one being the output column.
        /// </summary>
        public int LadderXCapacity
        {
            get { return ladderxcapacity; }
            // No range check is made here; the value is saved as given, and XML Load falls back to
            // 12 when the attribute is missing.
            set { ladderxcapacity = value; InvokeModify("LadderXCapacity"); }
        }

        /// <summary>
        /// The target PLC runs on the RT1061 controller.
        /// </summary>
        public bool IsRT1061
        {
            get { return isrt1061; }
            set { isrt1061 = value; InvokeModify("IsRT1061"); }
        }

        public bool IsModified
        {
            get { return ismodified; }
            // Raises only its own change and does not go through InvokeModify, so setting it
            // cannot recurse.
            set { ismodified = value; InvokePropertyChanged("IsModified"); }
        }

        public IList<LadderDiagramModel> Diagrams { get { return diagrams; } }
        IEnumerable<ILadderDiagramModel> IProjectModel.Diagrams { get { return diagrams; } }
        /// <summary>
        /// Searches by flag rather than by position, and gives null when no diagram carries
        /// IsMainLadder.
        /// </summary>
        public LadderDiagramModel MainDiagram { get { return diagrams.FirstOrDefault(d => d.IsMainLadder); } }
        ILadderDiagramModel IProjectModel.MainDiagram { get { return MainDiagram; } }

        public ModbusTableModel Modbus { get { return modbus; } }
        IModbusTableModel IProjectModel.Modbus { get { return modbus; } }

        public ProjectPropertyParams Params { get { return projectparams; } }
        IProjectPropertyParams IProjectModel.Params { get { return projectparams; } }

        /// <summary>
        /// The value breakpoints, supplied by the simulator side.
        /// </summary>
        public IValueBrpoModel ValueBrpo
        {
            get { return valuebrpo; }
            // Replacing the breakpoint model raises no change and does not mark the project
            // modified.
            set { valuebrpo = value; }
        }

        /// <summary>
        /// The C source files; the library block, when there is one, is among them.
        /// </summary>
        public IList<FuncBlockModel> FuncBlocks { get { return funcblocks; } }
        IEnumerable<IFuncBlockModel> IProjectModel.FuncBlocks { get { return funcblocks; } }
        /// <summary>
        /// Null when no block is flagged IsLibrary; when several are, the first in list order wins.
        /// </summary>
        public FuncBlockModel LibFuncBlock { get { return funcblocks.FirstOrDefault(f => f.IsLibrary); } }
        IFuncBlockModel IProjectModel.LibFuncBlock { get { return LibFuncBlock; } }

        /// <summary>
        /// The functions of every function block, which the ladder can call.
        /// </summary>
        public IEnumerable<FuncModel> Funcs { get { return funcblocks.SelectMany(f => f.Funcs); } }
        IEnumerable<IFuncModel> IProjectModel.Funcs { get { return Funcs; } }

        /// <summary>
        /// An editor model for each pulse parameter function ([PLSRParams], [PTOParams], ...).
        /// </summary>
        public IEnumerable<IPLSBlockModel> PLSBlocks
        {
            get
            {
                // Built lazily on each enumeration. Each local body of each function block is
                // tested against the five parameter models in this order, and the first whose
                // Assert accepts it is used. A new wrapper is made each time, so two enumerations
                // give different objects; bodies matching none are skipped.
                foreach (FuncBlockModel funcblock in funcblocks)
                    foreach (FuncBlock_Local body in funcblock.Root.Childrens.OfType<FuncBlock_Local>())
                    {
                        if (PLSRParamsModel.Assert(body)) yield return new PLSRParamsModel(body);
                        else if (DPLSRParamsModel.Assert(body)) yield return new DPLSRParamsModel(body);
                        else if (EPLSRParamsModel.Assert(body)) yield return new EPLSRParamsModel(body);
                        else if (PTOParamsModel.Assert(body)) yield return new PTOParamsModel(body);
                        else if (FOLLOWParamsModel.Assert(body)) yield return new FOLLOWParamsModel(body);
                    }
            }
        }

        public bool IsDisposed { get { return isdisposed; } }

        #endregion

        public void InvokeModify(IModel model)
        {
            // The model argument is not used: any reported change only sets IsModified, which
            // raises its own change event.
            IsModified = true;
        }

        private void InvokeModify(string propertyname)
        {
            // The property's change is raised first; setting IsModified then raises a second event
            // for IsModified.
            InvokePropertyChanged(propertyname);
            IsModified = true;
        }

        #region FBD labels

        /// <summary>
        /// Display settings of the FBD views. Their setters raise changes but do not mark the
        /// project modified, and Save does not write them.
        /// </summary>
        private Enum_FBDShowMode fbdshowmode = Enum_FBDShowMode.TABLE;
        private Enum_FBDLadderMode fbdladdermode = Enum_FBDLadderMode.HORIZONTAL;
        /// <summary>
        /// Keyed by label text; each entry carries a RefCount of the places that use it.
        /// </summary>
        private Dictionary<string, IFBDLabelTableItem> labeltable = new Dictionary<string, IFBDLabelTableItem>();

        public Enum_FBDShowMode FBDShowMode
        {
            get { return fbdshowmode; }
            set { fbdshowmode = value; InvokePropertyChanged("FBDShowMode"); }
        }

        public Enum_FBDLadderMode FBDLadderMode
        {
            get { return fbdladdermode; }
            set { fbdladdermode = value; InvokePropertyChanged("FBDLadderMode"); }
        }

        public IDictionary<string, IFBDLabelTableItem> LabelTable { get { return labeltable; } }

        /// <summary>
        /// One more reference to the label's entry, made on first use and bound to the address
        /// whose alias the label is.
        /// </summary>
        public IFBDLabelTableItem CreateLabel(string labelname)
        {
            IFBDLabelTableItem item;
            // Example: the first CreateLabel("A") adds an entry and makes its RefCount 1; a second
            // call finds the same entry and makes it 2.
            if (!labeltable.TryGetValue(labelname, out item))
            {
                IValueInfo info = valuemanager[labelname];
                // The entry is bound to the value only when the name equals that value's alias
                // exactly, case included; otherwise it is an unbound entry holding just the name.
                item = info != valuemanager.EmptyInfo && labelname.Equals(info.Alias)
                    ? new FBDGlobalLabelTableItem(this, info) : new FBDGlobalLabelTableItem(this, labelname);
                labeltable.Add(labelname, item);
            }
            item.RefCount++;
            return item;
        }

        public IFBDLabelTableItem RemoveLabel(string labelname)
        {
            return RemoveLabel(labelname, 1);
        }

        /// <summary>
        /// Drops refdelta references; an entry left with none leaves the table.
        /// </summary>
        public IFBDLabelTableItem RemoveLabel(string labelname, int refdelta)
        {
            IFBDLabelTableItem item;
            // A null or unknown label changes nothing and returns null.
            if (labelname == null || !labeltable.TryGetValue(labelname, out item))
                return null;
            item.RefCount -= refdelta;
            // Example: RefCount 2 with refdelta 1 leaves 1 and keeps the entry, while a refdelta
            // of 2 or more reaches 0 or below and removes it. The removed item is still returned,
            // already disposed if it is IDisposable.
            if (item.RefCount <= 0)
            {
                labeltable.Remove(labelname);
                (item as IDisposable)?.Dispose();
            }
            return item;
        }

        /// <summary>
        /// A label may not be empty nor another entry's.
        /// </summary>
        public bool MoveLabel_Assert_Label(IFBDLabelTableItem item, string label)
        {
            IFBDLabelTableItem other;
            // True when the label is free or already belongs to this same item, so keeping an
            // unchanged label passes.
            return !string.IsNullOrEmpty(label) && (!labeltable.TryGetValue(label, out other) || other == item);
        }

        /// <summary>
        /// An address must name one, which no other entry is bound to.
        /// </summary>
        public bool MoveLabel_Assert_Address(IFBDLabelTableItem item, string address)
        {
            IValueInfo info = valuemanager[address];
            // Only FBDGlobalLabelTableItem entries are compared by Core; for other entries the
            // cast gives null, so they never block an address.
            return info != valuemanager.EmptyInfo &&
                !labeltable.Values.Any(i => i != item && (i as FBDGlobalLabelTableItem)?.Core == info);
        }

        /// <summary>
        /// The entry leaves the table while its label may change, and comes back under its label.
        /// </summary>
        public void MoveLabel_Begin(IFBDLabelTableItem item)
        {
            // Collects the keys into a list first, because removing from the dictionary while
            // enumerating it throws. Every key that maps to the item is removed, not just one.
            foreach (string key in labeltable.Where(p => p.Value == item).Select(p => p.Key).ToList())
                labeltable.Remove(key);
        }

        public void MoveLabel_End(IFBDLabelTableItem item)
        {
            // The indexer overwrites any entry already stored under that label, so
            // MoveLabel_Assert_Label is the check that keeps a label from displacing another
            // entry. Each diagram's FBD is then told it changed.
            labeltable[item.Label] = item;
            foreach (LadderDiagramModel diagram in diagrams)
                diagram.FBD?._InvokeModify();
        }

        #endregion

        #region Save / Load

        public void Save(XElement xele)
        {
            // The diagrams are written before the function blocks here, but Load fetches each kind
            // by element name, so their order in the file does not matter.
            xele.SetAttributeValue("Version", version);
            xele.SetAttributeValue("LadderXCapacity", ladderxcapacity);
            xele.SetAttributeValue("IsRT1061", isrt1061);
            xele.SetAttributeValue("Password", password);
            xele.SetAttributeValue("PasswordIsEnable", passwordisenable);
            // The four Other settings become attributes of one Other element, which Load reads
            // back with non-nullable casts.
            OtherParams other = projectparams.Other;
            xele.Add(new XElement("Other",
                new XAttribute("IsRTCBCD", other.IsRTCBCD), new XAttribute("RealTime_Format", other.RealTime_Format),
                new XAttribute("IsUseWDG", other.IsUseWDG), new XAttribute("WDG_Time", other.WDG_Time)));
            XElement xvalues = new XElement("Values");
            (valuemanager as ValueManager)?.Save(xvalues);
            xele.Add(xvalues);
            foreach (LadderDiagramModel diagram in diagrams)
            {
                XElement xdiagram = new XElement("Diagram");
                diagram.Save(xdiagram);
                xele.Add(xdiagram);
            }
            foreach (FuncBlockModel funcblock in funcblocks)
            {
                XElement xfuncblock = new XElement("FuncBlock");
                funcblock.Save(xfuncblock);
                xele.Add(xfuncblock);
            }
            XElement xmodbus = new XElement("Modbus");
            modbus.Save(xmodbus);
            xele.Add(xmodbus);
        }

        public void Load(XElement xele)
        {
            // Disposes the current diagrams and function blocks. The Modbus table is emptied by
            // its own Load, which runs only when a Modbus element is present.
            Clear();
            version = Version.Parse((string)xele.Attribute("Version") ?? "1.0");
            ladderxcapacity = (int?)xele.Attribute("LadderXCapacity") ?? 12;
            isrt1061 = (bool?)xele.Attribute("IsRT1061") ?? false;
            password = (string)xele.Attribute("Password") ?? string.Empty;
            passwordisenable = (bool?)xele.Attribute("PasswordIsEnable") ?? false;
            XElement xother = xele.Element("Other");
            // When Other exists, all four attributes must be present and valid, since casting a
            // missing attribute to bool or int throws.
            if (xother != null)
            {
                OtherParams other = projectparams.Other;
                other.IsRTCBCD = (bool)xother.Attribute("IsRTCBCD");
                other.RealTime_Format = (int)xother.Attribute("RealTime_Format");
                other.IsUseWDG = (bool)xother.Attribute("IsUseWDG");
                other.WDG_Time = (int)xother.Attribute("WDG_Time");
            }
            // The functions come first, so that the units calling them find them.
            foreach (XElement xfuncblock in xele.Elements("FuncBlock"))
            {
                FuncBlockModel funcblock = new FuncBlockModel(this, null);
                funcblock.Load(xfuncblock);
                funcblocks.Add(funcblock);
            }
            foreach (XElement xdiagram in xele.Elements("Diagram"))
            {
                LadderDiagramModel diagram = new LadderDiagramModel(this, null);
                // Each diagram joins Diagrams before its Load runs, whereas a function block is
                // added only after its Load.
                diagrams.Add(diagram);
                diagram.Load(xdiagram);
            }
            XElement xvalues = xele.Element("Values");
            // In XML the values are read after the diagrams, whereas the binary Load reads them
            // before the function blocks.
            if (xvalues != null) (valuemanager as ValueManager)?.Load(xvalues);
            XElement xmodbus = xele.Element("Modbus");
            if (xmodbus != null) modbus.Load(xmodbus);
            Relink();
            // Set on the field rather than the property, so finishing a load raises no IsModified
            // change.
            ismodified = false;
        }

        public void Save(BinaryWriter writer)
        {
            // This write order is the binary format, and Load reads it back step for step. The
            // direct cast needs the value manager to be a ValueManager.
            writer.Write(version.ToString());
            writer.Write(ladderxcapacity);
            writer.Write(isrt1061);
            writer.Write(password);
            writer.Write(passwordisenable);
            projectparams.Save(writer);
            ((ValueManager)valuemanager).Save(writer);
            // The functions come first, so that the units calling them find them on loading.
            writer.Write(funcblocks.Count);
            foreach (FuncBlockModel funcblock in funcblocks)
                funcblock.Save(writer);
            writer.Write(diagrams.Count);
            foreach (LadderDiagramModel diagram in diagrams)
                diagram.Save(writer);
            modbus.Save(writer);
        }

        public void Load(BinaryReader reader)
        {
            Clear();
            version = Version.Parse(reader.ReadString());
            ladderxcapacity = reader.ReadInt32();
            isrt1061 = reader.ReadBoolean();
            password = reader.ReadString();
            passwordisenable = reader.ReadBoolean();
            projectparams.Load(reader);
            ((ValueManager)valuemanager).Load(reader);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                FuncBlockModel funcblock = new FuncBlockModel(this, null);
                funcblock.Load(reader);
                funcblocks.Add(funcblock);
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                LadderDiagramModel diagram = new LadderDiagramModel(this, null);
                diagrams.Add(diagram);
                diagram.Load(reader);
            }
            modbus.Load(reader);
            Relink();
            ismodified = false;
        }

        /// <summary>
        /// Sets every unit's parent again once all diagrams are loaded, so calls find routines
        /// that were loaded after them.
        /// </summary>
        private void Relink()
        {
            foreach (LadderDiagramModel diagram in diagrams)
            {
                foreach (LadderNetworkModel network in diagram.Children)
                    foreach (LadderUnitModel unit in network.Children)
                        unit.Parent = network;
                // An FBD call block takes its core again: it finds its routine and makes its pins.
                if (diagram.FBD != null)
                    foreach (FBDCALLModel call in diagram.FBD.Children.SelectMany(n => n.Children).OfType<FBDCALLModel>().ToList())
                        call.Core = call.Core;
            }
        }

        private void Clear()
        {
            // Each diagram and block is disposed before its list is emptied; the Modbus table,
            // parameters, value manager and label table are left as they are.
            foreach (LadderDiagramModel diagram in diagrams) diagram.Dispose();
            diagrams.Clear();
            foreach (FuncBlockModel funcblock in funcblocks) funcblock.Dispose();
            funcblocks.Clear();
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
            // Diagrams and blocks are disposed first, then the Modbus table. Setting
            // PropertyChanged to null detaches every subscriber, and a second Dispose returns at
            // once.
            Clear();
            modbus.Dispose();
            PropertyChanged = null;
        }

        #endregion
    }
}
