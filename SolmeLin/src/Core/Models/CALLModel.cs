/*
 * Models a CALL ladder unit that binds one register string to each argument of a called, non-main
 * diagram. The static ValueFormat table gives the operand patterns allowed for an argument, chosen
 * by its value type and access mode. Setting Called moves the event subscriptions to the new
 * diagram and rebuilds the element list by index, keeping the existing elements. The two handlers
 * then keep that list aligned with the diagram's Args as entries are added, removed, reset or
 * reversed. State is saved and loaded through a CALLTableHeader, through a binary stream, or by
 * copying another CALLModel.
 */
using SolmeLin.Core.Files;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    public class CALLModel : LadderUnitModel
    {
        #region 有效格式定义
        /// <summary>
        /// The two booleans after the type follow the access mode in the name: R is (true, false),
        /// W is (false, true) and RW is (true, true). The word, double-word and float read formats
        /// list the patterns named for K and H constants, and the W and RW lists leave them out, so
        /// an argument that is written cannot be bound to a constant.
        /// </summary>
        public static readonly ValueFormat VF_BOOL_R = new ValueFormat("B", ValueModel.Types.BOOL, true, false, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyBitRegex1,
                                                                        ValueModel.WordBitRegex,
                                                                        ValueModel.LocalBitRegex },
                                                                        null, null, null, null);

        /// <summary>
        /// The bool write and read-write formats check with VerifyBitRegex2 where the read format
        /// uses VerifyBitRegex1. The W and RW pattern lists are identical here and in the word,
        /// double-word and float groups.
        /// </summary>
        public static readonly ValueFormat VF_BOOL_W = new ValueFormat("B", ValueModel.Types.BOOL, false, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyBitRegex2,
                                                                        ValueModel.WordBitRegex,
                                                                        ValueModel.LocalBitRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_BOOL_RW = new ValueFormat("B", ValueModel.Types.BOOL, true, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyBitRegex2,
                                                                        ValueModel.WordBitRegex,
                                                                        ValueModel.LocalBitRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_WORD_R = new ValueFormat("W", ValueModel.Types.WORD, true, false, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyWordRegex1,
                                                                        ValueModel.VerifyWordRegex7,
                                                                        ValueModel.VerifyIntKValueRegex,
                                                                        ValueModel.QuickIntKValueRegex,
                                                                        ValueModel.VerifyIntHValueRegex,
                                                                        ValueModel.BitWordRegex,
                                                                        ValueModel.LocalWordRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_WORD_W = new ValueFormat("W", ValueModel.Types.WORD, false, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyWordRegex2,
                                                                        ValueModel.VerifyWordRegex7,
                                                                        ValueModel.BitWordWriteRegex,
                                                                        ValueModel.LocalWordRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_WORD_RW = new ValueFormat("W", ValueModel.Types.WORD, true, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyWordRegex2,
                                                                        ValueModel.VerifyWordRegex7,
                                                                        ValueModel.BitWordWriteRegex,
                                                                        ValueModel.LocalWordRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_DWORD_R = new ValueFormat("D", ValueModel.Types.DWORD, true, false, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyDoubleWordRegex1,
                                                                        ValueModel.VerifyIntKValueRegex,
                                                                        ValueModel.QuickIntKValueRegex,
                                                                        ValueModel.VerifyIntHValueRegex,
                                                                        ValueModel.BitDoubleWordRegex,
                                                                        ValueModel.LocalDWordRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_DWORD_W = new ValueFormat("D", ValueModel.Types.DWORD, false, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyDoubleWordRegex1,
                                                                        ValueModel.BitDoubleWordWriteRegex,
                                                                        ValueModel.LocalDWordRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_DWORD_RW = new ValueFormat("D", ValueModel.Types.DWORD, true, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyDoubleWordRegex1,
                                                                        ValueModel.BitDoubleWordWriteRegex,
                                                                        ValueModel.LocalDWordRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_FLOAT_R = new ValueFormat("F", ValueModel.Types.FLOAT, true, false, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyFloatRegex1,
                                                                        ValueModel.VerifyFloatKValueRegex,
                                                                        ValueModel.QuickFloatKValueRegex,
                                                                        ValueModel.LocalFloatRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_FLOAT_W = new ValueFormat("F", ValueModel.Types.FLOAT, false, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyFloatRegex,
                                                                        ValueModel.LocalFloatRegex },
                                                                        null, null, null, null);

        public static readonly ValueFormat VF_FLOAT_RW = new ValueFormat("F", ValueModel.Types.FLOAT, true, true, 0,
                                                                        new Regex[] {
                                                                        ValueModel.VerifyFloatRegex,
                                                                        ValueModel.LocalFloatRegex },
                                                                        null, null, null, null);

        /// <summary>
        /// Any access mode other than R or W, RW included, gets the read-write format. A value type
        /// outside the four handled ones returns null, and a null arg throws when ValueType is
        /// read.
        /// </summary>
        public static ValueFormat GetValueFormat(LadderDiagramArgument arg)
        {
            switch (arg.ValueType)
            {
                case ValueModel.Types.BOOL:
                    switch (arg.IOAccessable)
                    {
                        case IOAccessables.R: return VF_BOOL_R;
                        case IOAccessables.W: return VF_BOOL_W;
                        default: return VF_BOOL_RW;
                    }
                case ValueModel.Types.WORD:
                    switch (arg.IOAccessable)
                    {
                        case IOAccessables.R: return VF_WORD_R;
                        case IOAccessables.W: return VF_WORD_W;
                        default: return VF_WORD_RW;
                    }
                case ValueModel.Types.DWORD:
                    switch (arg.IOAccessable)
                    {
                        case IOAccessables.R: return VF_DWORD_R;
                        case IOAccessables.W: return VF_DWORD_W;
                        default: return VF_DWORD_RW;
                    }
                case ValueModel.Types.FLOAT:
                    switch (arg.IOAccessable)
                    {
                        case IOAccessables.R: return VF_FLOAT_R;
                        case IOAccessables.W: return VF_FLOAT_W;
                        default: return VF_FLOAT_RW;
                    }
                default: return null;
            }
        }

        #endregion

        /// <summary>
        /// The called diagram and its argument elements, matched to its Args by list index.
        /// </summary>
        private LadderDiagramModel called;
        private List<CALLElement> items;

        public CALLModel(LadderNetworkModel _parent) : base(_parent, Types.CALL)
        {
            // The Called setter also creates the list when it is missing, so the null check keeps
            // any list already made there rather than replacing it.
            if (items == null) items = new List<CALLElement>();
        }

        public CALLModel(LadderNetworkModel _parent, XElement _xele) : base(_parent, _xele) {
            if (items == null) items = new List<CALLElement>();
        }

        public CALLModel(LadderNetworkModel _parent, BinaryReader _br, int _attrlen, string _type) : base(_parent, _br, _attrlen, _type)
        {
            if (items == null) items = new List<CALLElement>();
        }

        public CALLModel(LadderNetworkModel _parent, LadderUnitHeader _header) : base(_parent, _header) {
            if (items == null) items = new List<CALLElement>();
        }

        public CALLModel(LadderNetworkModel _parent, Types _type) : base(_parent, _type) {
            if (items == null) items = new List<CALLElement>();
        }

        public override void Dispose()
        {
            // Clearing Called first unhooks this unit from the diagram's events and empties the
            // element list before the base cleanup runs.
            if (IsDisposed) return;
            Called = null;
            base.Dispose();
        }

        public override LadderNetworkModel Parent
        {
            get { return base.Parent; }
            set
            {
                // After the parent changes, the call target is looked up again by matching the
                // first child's text against the callable diagram names; no match sets Called to
                // null and empties the elements. The cast expects each candidate to be a
                // LadderDiagramModel.
                base.Parent = value;
                if (Children.Count > 0)
                {
                    Called = (LadderDiagramModel)CanCalls.FirstOrDefault(sr => sr.Name.Equals(Children[0].Text));
                }
            }
        }

        public LadderDiagramModel Called
        {
            get { return called; }
            set {
                if (items == null) items = new List<CALLElement>();
                // Assigning the current diagram again returns here, so elements, events and
                // notifications stay untouched.
                if (called == value) return;
                // Handlers come off the old diagram before the field changes, so that diagram's
                // later argument edits no longer reach this list.
                if (called != null)
                {
                    called.ArgsChanged -= OnCalledArgsChanged;
                    called.ArgsExchanged -= OnCalledArgsExchanged;
                }
                called = value;
                List<CALLElement> newitems = new List<CALLElement>();
                if (called != null)
                {
                    called.ArgsChanged += OnCalledArgsChanged;
                    called.ArgsExchanged += OnCalledArgsExchanged;
                    // Elements are matched by index: an old element at the same position is kept
                    // with its register, and each missing position gets a new empty element. With
                    // three old elements and a five-argument target, elements 0 to 2 are kept and
                    // 3 and 4 are new. With a two-argument target, 0 and 1 are kept and the next
                    // loop disposes element 2.
                    for (int i = 0; i < called.Args.Count; i++)
                    {
                        newitems.Add(i >= items.Count() ? new CALLElement(this) { 
                            ID = i
                        } : items[i]);
                    }
                    for(int i = called.Args.Count; i < items.Count; i++)
                    {
                        items[i].Dispose();
                    }
                }
                // The old list is cleared before it is replaced, so any outside reference to it
                // sees an empty list.
                items.Clear();
                items = newitems;
                InvokePropertyChanged("Called");
                InvokePropertyChanged("Items");
                // Needs at least one child; the first child's text carries the called name, and
                // the Parent setter reads it back.
                Children[0].Text = called?.Name ?? string.Empty;
            }
        }
        public List<CALLElement> Items { get { return items; } }
        public IEnumerable<ILadderDiagramModel> CanCalls
        {
            get
            {
                // Prefers the application's current project and falls back to this unit's own;
                // without either the result is empty. The main ladder is never offered as a
                // target.
                var project = SolmeLin.Utility.App.IFParent.Project ?? Project;
                if (project == null) return new ILadderDiagramModel[0];
                return project.Diagrams.Where(d => !d.IsMainLadder);
            }
        }


        /// <summary>
        /// Fills a table header with the network ID, the position cast to ushort, and one header
        /// string per element register, in list order.
        /// </summary>
        public void Save(CALLTableHeader header)
        {
            header.wNetworkID = (ushort)Parent.ID;
            header.wX = (ushort)X;
            header.wY = (ushort)Y;
            for (int i = 0; i < items.Count(); i++)
            {
                FileFormat.AllocHeaderString(header, i, items[i].Register);
            }
        }

        public void Load(CALLTableHeader header)
        {
            // Headers that claim more argument slots than (HeaderSize - 8) / 4 are ignored, and
            // the current elements stay; with HeaderSize 24 at most four arguments load.
            if (header.ArgsCount > (header.HeaderSize - 8) / 4) return;
            items.Clear();
            int extra = header.ArgsCount;
            int skip = 0;
            // When the target is known, only the last entries that fit are read: a header with
            // five arguments against a three-argument diagram gives skip 2, so spArgs[2] to
            // spArgs[4] become IDs 0 to 2. Without a target every entry is read.
            if (called != null)
            {
                extra = Math.Min(header.ArgsCount, called.Args.Count());
                skip = header.ArgsCount - extra;
            }
            for (int i = skip; i < header.ArgsCount; i++)
            {
                CALLElement ele = new CALLElement(this);
                ele.ID = i - skip;
                // Formatting through "{0}" turns a null string into empty text, so Register is
                // never null from this path.
                ele.Register = string.Format("{0}", FileFormat.GetString(header.spArgs[i]));
                items.Add(ele);
            }
        }

        public override void Save(BinaryWriter writer)
        {
            // Layout after the base data: the called name, the element count as Int32, then each
            // element's ID as Int32 and register as a string. Load must read the same order.
            base.Save(writer);
            writer.Write(called?.Name ?? string.Empty);
            writer.Write(items.Count());
            foreach (var item in items)
            {
                writer.Write(item.ID);
                writer.Write(item.Register);
            }
        }

        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            // The stored called name is read and discarded; the target is restored through the
            // Parent setter from the first child's text instead.
            reader.ReadString();
            Int32 count = reader.ReadInt32();
            items.Clear();
            while (count-- > 0)
            {
                // IDs come from the stream as written, without renumbering.
                CALLElement item = new CALLElement(this) { ID = reader.ReadInt32(), Register = reader.ReadString() };
                items.Add(item);
            }
        }

        public virtual void Load(CALLModel that)
        {
            // Setting Called first builds elements for the source's target. Registers are then
            // copied by index, and the inner loop appends elements, numbered by their position,
            // when the source holds more items than that, such as when it has no target.
            X = that.X;
            Y = that.Y;
            Called = that.Called;
            for (int i = 0; i < that.Items.Count(); i++)
            {
                while (i >= items.Count()) items.Add(new CALLElement(this) { ID = items.Count() });
                items[i].Register = that.Items[i].Register;
            }
        }

        public virtual CALLModel Clone()
        {
            // The clone starts with no elements, so the Called setter inside Load gives it new
            // elements, and it subscribes to the same diagram's events.
            CALLModel result = new CALLModel(Parent, Type);
            result.Load(this);
            return result;
        }

        protected void ResetArgs()
        {
            // Every element is disposed and the list is rebuilt with one empty element per
            // argument, so all bound registers are dropped.
            foreach (var item in items)
            {
                item.Dispose();
            }
            items.Clear();
            if (called == null) return;
            for (int i = 0; i < called.Args.Count(); i++)
            {
                items.Add(new CALLElement(this) { ID = i });
            }
        }

        private void OnCalledArgsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset notification carries no indexes to follow, so the list is rebuilt from the
            // diagram's current Args.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ResetArgs();
                return;
            }
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                // Each new element goes in at the same starting index, so a block of added
                // arguments becomes a block of empty elements in that spot.
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    items.Insert(e.NewStartingIndex, new CALLElement(this));
                }
            }
            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                // Removal repeats at the same index because each RemoveAt shifts the next element
                // into it. When a notification carries both lists, the removal runs after the
                // insertions above.
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    items[e.OldStartingIndex].Dispose();
                    items.RemoveAt(e.OldStartingIndex);
                }
            }
            // IDs are renumbered afterwards, so each element again points at the argument at its
            // own position.
            for (int i = 0; i < items.Count(); i++) items[i].ID = i;
        }

        private void OnCalledArgsExchanged(object sender, LadderDiagramArgumentExchangeEventArgs e)
        {
            // Reverses the registers in the range Start to Start + Count - 1 by swapping from both
            // ends. With Start 1 and Count 4, slots 1 and 4 swap, then 2 and 3; an odd count
            // leaves the middle slot alone. Only Register moves, so IDs keep matching positions.
            for (int i = 0; i < e.Count / 2; i++)
            {
                var id = items[e.Start + i];
                var tail = items[e.Start + e.Count - i - 1];
                var rgs = id.Register;
                id.Register = tail.Register;
                tail.Register = rgs;
            }
        }
    }
}
