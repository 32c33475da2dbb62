/*
 * Holds one program block's networks, arguments, display state and undo/redo history, and saves
 * and loads it as XML or as a binary stream. Every change to Args passes through
 * OnArgsCollectionChanged, which claims the argument, then renumbers the arguments and recomputes
 * their output offsets. ReverseArgs holds back ArgsChanged during its swaps and raises
 * ArgsExchanged once it is done. ToCInput and ToCOutput produce the C that goes before and after a
 * call: the first pushes the argument frame on _output and copies registers in, the second calls
 * the routine, copies results back and pops the frame. Both Load methods start with Clear, so
 * loading replaces the diagram's contents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A program block: the main program or a routine. It holds its networks, its argument list
    /// (each argument's output offset is kept in step with the list), and its display state.
    /// </summary>
    public class LadderDiagramModel : ILadderDiagramModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// May be null. IFParent then falls back to App.IFParent, and ValueManager returns null.
        /// </summary>
        private IProjectModel parent;
        private string name;
        private int keyid;
        private string brief;
        private string description;
        private bool ismainladder;
        private bool isexpand;
        private bool hdexpand;
        private bool iscommentmode;
        private bool isexecuting;
        private bool isdisposed;
        /// <summary>
        /// Set only while ReverseArgs swaps arguments, so that its individual Replace changes do
        /// not reach ArgsChanged.
        /// </summary>
        private bool isexchanging;
        private int selectedindex;
        private LadderTypes laddertype;
        private LadderModes laddermode;
        private List<string> folderpasswords;
        private ObservableCollection<LadderNetworkModel> children;
        /// <summary>
        /// Observed through OnArgsCollectionChanged. The handler is attached in the constructor
        /// before any argument exists and detached in Dispose.
        /// </summary>
        private ObservableCollection<LadderDiagramArgument> args;
        private IViewModel view;
        private SFCLadderModel sfcladder;
        private FBDDiagramModel fbd;
        private ITextLineDiagramInfo textinfo;
        private double horizontaloffset;
        private double verticaloffset;
        private InstructionDiagramModel inst;
        /// <summary>
        /// Each entry pairs an action that reapplies an edit (Key) with one that reverts it
        /// (Value). The last entry in the list is the most recent edit.
        /// </summary>
        private List<KeyValuePair<Action, Action>> undos;
        private List<KeyValuePair<Action, Action>> redos;

        public LadderDiagramModel(IProjectModel _parent, string _name)
        {
            parent = _parent;
            name = _name ?? string.Empty;
            brief = string.Empty;
            description = string.Empty;
            isexpand = true;
            laddertype = LadderTypes.Main;
            laddermode = LadderModes.Edit;
            folderpasswords = new List<string>();
            children = new ObservableCollection<LadderNetworkModel>();
            args = new ObservableCollection<LadderDiagramArgument>();
            // Subscribed before anything is added, so arguments added by Load also get their
            // parent, IDs and offsets.
            args.CollectionChanged += OnArgsCollectionChanged;
            inst = new InstructionDiagramModel(this);
            undos = new List<KeyValuePair<Action, Action>>();
            redos = new List<KeyValuePair<Action, Action>>();
        }

        #region Properties

        public IProjectModel Parent { get { return parent; } set { parent = value; } }
        IModel IModel.Parent { get { return parent; } }
        public IViewModel View { get { return view; } set { view = value; } }

        public IInteractionFacade IFParent { get { return parent?.IFParent ?? App.IFParent; } }
        public IValueManager ValueManager { get { return parent?.ValueManager; } }

        public string Name
        {
            get { return name; }
            set { name = value ?? string.Empty; InvokePropertyChanged("Name"); }
        }

        public int KeyID { get { return keyid; } set { keyid = value; } }

        public string Brief
        {
            get { return brief; }
            set { brief = value ?? string.Empty; InvokePropertyChanged("Brief"); }
        }

        public string Description
        {
            get { return description; }
            set { description = value ?? string.Empty; InvokePropertyChanged("Description"); }
        }

        public bool IsMainLadder
        {
            get { return ismainladder; }
            set { ismainladder = value; InvokePropertyChanged("IsMainLadder"); }
        }

        /// <summary>
        /// An SFC diagram gets its chart when it becomes one.
        /// </summary>
        public LadderTypes LadderType
        {
            get { return laddertype; }
            set
            {
                laddertype = value;
                // A chart is made only when sfcladder is still null, so switching back to SFC
                // later reuses the chart made the first time.
                if (laddertype == LadderTypes.SFC && sfcladder == null) sfcladder = new SFCLadderModel(this);
                InvokePropertyChanged("LadderType");
            }
        }

        /// <summary>
        /// The FBD networks, one for each network, made when an FBD diagram first needs them (so
        /// after the networks it is made with); null for a diagram that never was one.
        /// </summary>
        public FBDDiagramModel FBD
        {
            get
            {
                // Made on first read, and only while the type is FBD. Load(BinaryReader) can also
                // create it, whatever the type.
                if (fbd == null && laddertype == LadderTypes.FBD) fbd = new FBDDiagramModel(this);
                return fbd;
            }
        }

        /// <summary>
        /// The SFC chart; null unless the diagram is an SFC diagram.
        /// </summary>
        public SFCLadderModel SFCLadder { get { return sfcladder; } }

        public LadderModes LadderMode
        {
            get { return laddermode; }
            set { laddermode = value; InvokePropertyChanged("LadderMode"); }
        }

        public bool IsCommentMode
        {
            get { return iscommentmode; }
            set { iscommentmode = value; InvokePropertyChanged("IsCommentMode"); }
        }

        public bool IsExpand
        {
            get { return isexpand; }
            set { isexpand = value; InvokePropertyChanged("IsExpand"); }
        }

        public bool IsHeaderIsExpanded
        {
            get { return hdexpand; }
            set { hdexpand = value; InvokePropertyChanged("IsHeaderIsExpanded"); }
        }

        /// <summary>
        /// True while a command runs on this diagram.
        /// </summary>
        public bool IsExecuting
        {
            get { return isexecuting; }
            set { isexecuting = value; }
        }

        /// <summary>
        /// The network selected in this diagram.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedindex; }
            set { selectedindex = value; InvokePropertyChanged("SelectedIndex"); }
        }

        public IEnumerable<string> FolderPasswords { get { return folderpasswords; } }
        public IList<LadderNetworkModel> Children { get { return children; } }
        IEnumerable<ILadderNetworkModel> ILadderDiagramModel.Children { get { return children; } }
        public int NetworkCount { get { return children.Count; } }
        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// The text-line view showing this diagram, if its view is one.
        /// </summary>
        public ITextLineDiagramViewModel TextView { get { return view as ITextLineDiagramViewModel; } }

        /// <summary>
        /// Text-view data; a text-line view attaches it while it shows this diagram.
        /// </summary>
        public ITextLineDiagramInfo TextInfo { get { return textinfo; } set { textinfo = value; } }

        /// <summary>
        /// Scroll position of the view, kept so that a reopened view returns to it.
        /// </summary>
        public double HorizontalOffset { get { return horizontaloffset; } set { horizontaloffset = value; } }
        public double VerticalOffset { get { return verticaloffset; } set { verticaloffset = value; } }

        /// <summary>
        /// The diagram's instruction list, one InstructionNetworkModel per network.
        /// </summary>
        public InstructionDiagramModel Inst { get { return inst; } }
        IInstructionDiagramModel ILadderDiagramModel.Inst { get { return inst; } }

        #endregion

        #region Edit history

        public bool CanUndo { get { return undos.Count > 0; } }
        public bool CanRedo { get { return redos.Count > 0; } }

        /// <summary>
        /// Does nothing when there is no history. Otherwise it takes the newest edit off undos,
        /// reverts it through Run, then pushes the edit onto redos so Redo can reapply it with Key.
        /// If the action throws, the entry has already left undos and is not pushed.
        /// </summary>
        public void Undo()
        {
            if (undos.Count == 0) return;
            KeyValuePair<Action, Action> edit = undos[undos.Count - 1];
            undos.RemoveAt(undos.Count - 1);
            Run(edit.Value);
            redos.Add(edit);
        }

        /// <summary>
        /// The mirror of Undo: reapplies the newest redone edit with Key, then returns it to undos.
        /// </summary>
        public void Redo()
        {
            if (redos.Count == 0) return;
            KeyValuePair<Action, Action> edit = redos[redos.Count - 1];
            redos.RemoveAt(redos.Count - 1);
            Run(edit.Key);
            undos.Add(edit);
        }

        /// <summary>
        /// Runs an edit as one: the instruction list is told of the changes when it is done.
        /// </summary>
        private void Run(Action action)
        {
            // The finally clears IsExecuting even when the action throws. In that case the
            // exception skips the InvokeChildrenChanged call below.
            isexecuting = true;
            try
            {
                action();
            }
            finally
            {
                isexecuting = false;
            }
            inst.InvokeChildrenChanged();
        }

        #endregion

        #region Networks

        /// <summary>
        /// Inserts count empty networks at index and numbers all networks again from 0.
        /// </summary>
        public void AddNMore(int index, int count)
        {
            // Inserting shifts the later networks, so every network is numbered again afterwards.
            // Example: with 5 networks, index 2 and count 3 put new networks at 2, 3 and 4, the
            // old ones at 2 to 4 move to 5 to 7, and the second loop sets IDs 0 to 7. A count of 0
            // inserts nothing but still renumbers.
            for (int i = 0; i < count; i++)
                children.Insert(index + i, new LadderNetworkModel(this, index + i));
            for (int i = 0; i < children.Count; i++)
                children[i].ID = i;
        }

        #endregion

        #region Arguments

        public ObservableCollection<LadderDiagramArgument> Args { get { return args; } }

        /// <summary>
        /// Changes of Args, except the reordering done by ReverseArgs.
        /// </summary>
        public event NotifyCollectionChangedEventHandler ArgsChanged;

        /// <summary>
        /// Raised after ReverseArgs.
        /// </summary>
        public event EventHandler<LadderDiagramArgumentExchangeEventArgs> ArgsExchanged;

        /// <summary>
        /// Bytes of the output buffer: the C size of every argument with IO access.
        /// </summary>
        public int OutputSize
        {
            // Computed fresh on each read. It equals the end offset UpdateArgs reaches. Example:
            // IO arguments of C size 4 and 2 plus one without IO access give 6.
            get { return args.Where(a => a.IOAccessable != IOAccessables.None).Sum(a => a.ToCSize()); }
        }

        /// <summary>
        /// Reverses the arguments from start to start+count-1.
        /// </summary>
        public void ReverseArgs(int start, int count)
        {
            isexchanging = true;
            try
            {
                // Swaps count/2 pairs from the two ends inward; an odd count leaves the middle
                // argument in place. Example: start 1 and count 4 swap 1 with 4, then 2 with 3.
                for (int i = 0; i < count / 2; i++)
                {
                    LadderDiagramArgument head = args[start + i];
                    LadderDiagramArgument tail = args[start + count - i - 1];
                    // After this assignment, head is briefly absent from args, so the handler
                    // detaches it and clears its Parent. The next assignment puts it back, and the
                    // handler reattaches it and sets Parent again. Tail sits in two slots for a
                    // moment, so it keeps its handler.
                    args[start + i] = tail;
                    args[start + count - i - 1] = head;
                }
            }
            finally
            {
                isexchanging = false;
            }
            UpdateArgs();
            // Raised after isexchanging is cleared, with the original start and count, so that
            // listeners can apply the same reversal. If the loop throws, neither the relayout nor
            // the event happens.
            ArgsExchanged?.Invoke(this, new LadderDiagramArgumentExchangeEventArgs(start, count));
        }

        /// <summary>
        /// Renames the operands of this diagram that name the argument.
        /// </summary>
        public void ReplaceArgumentName(string oldname, string newname)
        {
            // Nothing happens for a null or empty old name or an unchanged name. Only operands
            // whose whole text equals oldname (ordinal, case-sensitive) are asserted to the new
            // name, across every unit of every network.
            if (string.IsNullOrEmpty(oldname) || oldname.Equals(newname)) return;
            foreach (LadderNetworkModel network in children)
                foreach (LadderUnitModel unit in network.Children)
                    foreach (ValueModel vmodel in unit.Children)
                        if (vmodel.Text.Equals(oldname))
                            vmodel.Assert(newname);
        }

        private void OnArgsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (LadderDiagramArgument arg in e.NewItems)
                {
                    // Removing before adding leaves exactly one subscription, even for an argument
                    // the handler already holds, such as one that ReverseArgs moves back into the
                    // list.
                    arg.PropertyChanged -= OnArgPropertyChanged;
                    arg.PropertyChanged += OnArgPropertyChanged;
                    if (arg.Parent != this) arg.Parent = this;
                }
            // An old item is released only if it no longer appears anywhere in args. A Replace
            // that moves an argument to another slot therefore keeps it attached.
            if (e.OldItems != null)
                foreach (LadderDiagramArgument arg in e.OldItems)
                    if (!args.Contains(arg))
                    {
                        arg.PropertyChanged -= OnArgPropertyChanged;
                        if (arg.Parent == this) arg.Parent = null;
                    }
            UpdateArgs();
            // Offsets are updated even during an exchange; only the notification is held back.
            if (!isexchanging) ArgsChanged?.Invoke(this, e);
        }

        private void OnArgPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // These are the only property changes that re-run the layout.
            if (e.PropertyName == "ValueType" || e.PropertyName == "IOAccessable" || e.PropertyName == "Special")
                UpdateArgs();
        }

        /// <summary>
        /// Numbers the arguments and lays the ones with IO access out in the output buffer.
        /// </summary>
        private void UpdateArgs()
        {
            // Example: A (RW, size 4), B (no IO), C (R, size 2) get IDs 0, 1 and 2. A gets offset
            // 0 and C gets offset 4, while B's offset is left as it was. The final offset, 6,
            // matches OutputSize. An ID is written only when it differs.
            int offset = 0;
            for (int i = 0; i < args.Count; i++)
            {
                if (args[i].ID != i) args[i].ID = i;
                if (args[i].IOAccessable == IOAccessables.None) continue;
                args[i].OutputOffset = offset;
                offset += args[i].ToCSize();
            }
        }

        #endregion

        #region C Support

        /// <summary>
        /// The C prototype of the function this routine compiles to.
        /// </summary>
        public string ToCFunc()
        {
            return string.Format("void {0}()", name);
        }

        /// <summary>
        /// C that opens this routine's argument frame on _output and copies the registers of the
        /// call into the arguments the routine reads.
        /// </summary>
        public string ToCInput(CALLModel call)
        {
            // For each call item the slot text comes from ToCCall. A null argument gives a null
            // slot, and ToCRegister then skips that item.
            return ToCInput(call.Items.Select(i => Tuple.Create(i.Argument, i.Register, i.Argument?.ToCCall(i.Model, i))));
        }

        public string ToCInput(HSCSItem item)
        {
            // For HSCS items the slot is computed here with ToCSlot instead of ToCCall.
            return ToCInput(item.Args.Select(a => Tuple.Create(a.Argument, a.Register, ToCSlot(a.Argument))));
        }

        /// <summary>
        /// C that calls this routine, copies the arguments it writes back into the registers of the
        /// call and closes the frame; it is the same in simulation and download.
        /// </summary>
        public string ToCOutput(CALLModel call, bool simumode)
        {
            return ToCOutput(call.Items.Select(i => Tuple.Create(i.Argument, i.Register, i.Argument?.ToCCall(i.Model, i))));
        }

        public string ToCOutput(HSCSItem item, bool simumode)
        {
            return ToCOutput(item.Args.Select(a => Tuple.Create(a.Argument, a.Register, ToCSlot(a.Argument))));
        }

        /// <summary>
        /// The place of an argument in the frame, as LadderDiagramArgument.ToCCall gives it.
        /// </summary>
        private string ToCSlot(LadderDiagramArgument arg)
        {
            if (arg == null) return null;
            // ToCInput has already advanced _output by OutputSize, so the frame starts at _output
            // minus OutputSize. Example: OutputSize 6 and offset 4 give "*((T*)(_output-6+4))",
            // with T from ToCType.
            return string.Format("*(({0}*)(_output-{1}+{2}))", arg.ToCType(), OutputSize, arg.OutputOffset);
        }

        /// <summary>
        /// The C of the register a call gives an argument with IO access, null when there is none.
        /// </summary>
        private static string ToCRegister(LadderDiagramArgument arg, string register)
        {
            // Parses the register under the argument's value format. The code treats a null result
            // from Assert as success and then renders the register as C. Any other result, a
            // missing argument or register, or an argument without IO access gives null, and the
            // item is skipped.
            if (arg == null || arg.IOAccessable == IOAccessables.None || string.IsNullOrEmpty(register)) return null;
            ValueModel vmodel = new ValueModel(null, CALLModel.GetValueFormat(arg));
            return vmodel.Assert(register) == null ? Generate.InstHelper.ToCValue(vmodel) : null;
        }

        private string ToCInput(IEnumerable<Tuple<LadderDiagramArgument, string, string>> items)
        {
            StringBuilder s = new StringBuilder();
            // Pushes the frame first, so that the slots written below point into it. Every IO
            // argument except write-only ones is copied in.
            s.AppendFormat("_output += {0};\n", OutputSize);
            foreach (var item in items)
            {
                string register = ToCRegister(item.Item1, item.Item2);
                if (register != null && item.Item1.IOAccessable != IOAccessables.W)
                    s.AppendFormat("{0} = {1};\n", item.Item3, register);
            }
            return s.ToString();
        }

        private string ToCOutput(IEnumerable<Tuple<LadderDiagramArgument, string, string>> items)
        {
            StringBuilder s = new StringBuilder();
            // Calls the routine, then copies write-only and read-write arguments back into their
            // registers. The pop uses OutputSize as read now, so the arguments must not change
            // between generating the input and the output, or the push and pop amounts will
            // differ.
            s.AppendFormat("{0}();\n", name);
            foreach (var item in items)
            {
                string register = ToCRegister(item.Item1, item.Item2);
                if (register != null && (item.Item1.IOAccessable == IOAccessables.W || item.Item1.IOAccessable == IOAccessables.RW))
                    s.Append(Generate.InstHelper.ToCAssign(register, item.Item3)).Append("\n");
            }
            s.AppendFormat("_output -= {0};\n", OutputSize);
            return s.ToString();
        }

        #endregion

        #region Save / Load

        public void Save(XElement xele)
        {
            // Child elements are written in a fixed order: folder passwords, arguments, networks,
            // then the SFC chart if there is one. FBD networks are stored only in the binary form.
            xele.SetAttributeValue("Name", name);
            xele.SetAttributeValue("KeyID", keyid);
            xele.SetAttributeValue("Brief", brief);
            xele.SetAttributeValue("Description", description);
            xele.SetAttributeValue("IsMainLadder", ismainladder);
            xele.SetAttributeValue("LadderType", laddertype);
            foreach (string password in folderpasswords)
                xele.Add(new XElement("FolderPassword", password));
            foreach (LadderDiagramArgument arg in args)
            {
                XElement xarg = new XElement("Argument");
                arg.Save(xarg);
                xele.Add(xarg);
            }
            foreach (LadderNetworkModel network in children)
            {
                XElement xnet = new XElement("Network");
                network.Save(xnet);
                xele.Add(xnet);
            }
            if (sfcladder != null)
            {
                XElement xsfc = new XElement("SFC");
                sfcladder.Save(xsfc);
                xele.Add(xsfc);
            }
        }

        /// <summary>
        /// The type is parsed from the enum name that Save writes; an unknown or missing name falls
        /// back to Main. Fields are set directly, so no PropertyChanged is raised. Each added
        /// argument passes through the collection handler, and each network is numbered by its
        /// position.
        /// </summary>
        public void Load(XElement xele)
        {
            Clear();
            name = (string)xele.Attribute("Name") ?? string.Empty;
            keyid = (int?)xele.Attribute("KeyID") ?? 0;
            brief = (string)xele.Attribute("Brief") ?? string.Empty;
            description = (string)xele.Attribute("Description") ?? string.Empty;
            ismainladder = (bool?)xele.Attribute("IsMainLadder") ?? false;
            LadderTypes lt;
            laddertype = Enum.TryParse((string)xele.Attribute("LadderType"), out lt) ? lt : LadderTypes.Main;
            folderpasswords.AddRange(xele.Elements("FolderPassword").Select(x => x.Value));
            foreach (XElement xarg in xele.Elements("Argument"))
            {
                LadderDiagramArgument arg = new LadderDiagramArgument();
                arg.Load(xarg);
                args.Add(arg);
            }
            foreach (XElement xnet in xele.Elements("Network"))
            {
                LadderNetworkModel network = new LadderNetworkModel(this, children.Count);
                network.Load(xnet);
                children.Add(network);
            }
            XElement xsfc = xele.Element("SFC");
            if (xsfc != null)
            {
                sfcladder = new SFCLadderModel(this);
                sfcladder.Load(xsfc);
            }
        }

        /// <summary>
        /// Load(BinaryReader) reads fields in exactly this order. Lists are count-prefixed, SFC is
        /// flagged by a bool, and FBD is written as a count, with -1 meaning none.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(name);
            writer.Write(keyid);
            writer.Write(brief);
            writer.Write(description);
            writer.Write(ismainladder);
            writer.Write((int)laddertype);
            writer.Write(folderpasswords.Count);
            foreach (string password in folderpasswords) writer.Write(password);
            writer.Write(args.Count);
            foreach (LadderDiagramArgument arg in args) arg.Save(writer);
            writer.Write(children.Count);
            foreach (LadderNetworkModel network in children) network.Save(writer);
            writer.Write(sfcladder != null);
            sfcladder?.Save(writer);
            writer.Write(fbd?.Children.Count ?? -1);
            if (fbd != null)
                foreach (FBDNetworkModel network in fbd.Children) network.Save(writer);
        }

        public void Load(BinaryReader reader)
        {
            Clear();
            name = reader.ReadString();
            keyid = reader.ReadInt32();
            brief = reader.ReadString();
            description = reader.ReadString();
            ismainladder = reader.ReadBoolean();
            // Cast from the stored int without a range check.
            laddertype = (LadderTypes)reader.ReadInt32();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++) folderpasswords.Add(reader.ReadString());
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                LadderDiagramArgument arg = new LadderDiagramArgument();
                arg.Load(reader);
                args.Add(arg);
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                LadderNetworkModel network = new LadderNetworkModel(this, i);
                network.Load(reader);
                children.Add(network);
            }
            if (reader.ReadBoolean())
            {
                sfcladder = new SFCLadderModel(this);
                sfcladder.Load(reader);
            }
            // The FBD networks, -1 if none: each the one of the network of its index.
            count = reader.ReadInt32();
            if (count >= 0)
            {
                // Made only after the networks are loaded, because the stored FBD networks are
                // read into the children of this model by index.
                fbd = new FBDDiagramModel(this);
                for (int i = 0; i < count; i++) fbd.Children[i].Load(reader);
            }
        }

        private void Clear()
        {
            // Networks are disposed before removal. args.Clear raises a Reset, so the handler
            // recomputes offsets and raises ArgsChanged.
            foreach (LadderNetworkModel network in children) network.Dispose();
            children.Clear();
            args.Clear();
            folderpasswords.Clear();
            sfcladder?.Dispose();
            sfcladder = null;
            fbd?.Dispose();
            fbd = null;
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
            // A second call does nothing.
            if (isdisposed) return;
            isdisposed = true;
            inst.Dispose();
            foreach (LadderNetworkModel network in children) network.Dispose();
            children.Clear();
            sfcladder?.Dispose();
            fbd?.Dispose();
            // Iterates a copy, so the loop is unaffected if an argument's disposal changes args.
            foreach (LadderDiagramArgument arg in args.ToList()) arg.Dispose();
            args.CollectionChanged -= OnArgsCollectionChanged;
            parent = null;
            // Clearing the events drops every subscriber, so none are held by a disposed diagram.
            PropertyChanged = null;
            ArgsChanged = null;
            ArgsExchanged = null;
        }

        #endregion

        public override string ToString()
        {
            return name;
        }
    }
}
