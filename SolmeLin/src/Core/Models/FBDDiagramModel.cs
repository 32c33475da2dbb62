using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The editing model of one FBD program: its networks in order (Children[i].ID == i), each
    /// tied to the network of the same index of the ladder program (Core), the selection, and the
    /// undo and redo stacks. Each edit helper (AddH, AddV, AddU, InsertC) does its edit and pushes
    /// exactly one command; BackGroup folds the last pushes into one.
    /// </summary>
    public class FBDDiagramModel : IFBDDiagramModel, INotifyPropertyChanged, IDisposable
    {
        private LadderDiagramModel core;
        private List<FBDNetworkModel> children;
        private FBDSelectModel select;
        private IFBDDiagramViewModel view;
        private string comment;
        private List<IFBDCommand> undos;
        private List<IFBDCommand> redos;

        /// <summary>
        /// One FBD network for each network of the ladder program, which gets one if it has none.
        /// </summary>
        public FBDDiagramModel(LadderDiagramModel _core)
        {
            core = _core;
            children = new List<FBDNetworkModel>();
            undos = new List<IFBDCommand>();
            redos = new List<IFBDCommand>();
            if (core != null)
            {
                if (core.Children.Count == 0)
                    core.AddNMore(0, 1);
                for (int i = 0; i < core.Children.Count; i++)
                    children.Add(new FBDNetworkModel(this, core.Children[i], i));
            }
            else
                children.Add(new FBDNetworkModel(this, null, 0));
            select = new FBDSelectModel(this);
        }

        public void Dispose()
        {
            foreach (IFBDCommand cmd in undos.Concat(redos))
                cmd.Dispose();
            undos.Clear();
            redos.Clear();
            foreach (FBDNetworkModel net in children)
                net.Dispose();
            children.Clear();
            select.Dispose();
            view = null;
            core = null;
        }

        #region Properties

        public LadderDiagramModel Core { get { return core; } }
        public IProjectModel Project { get { return core?.Parent ?? App.IFParent?.Project; } }
        public string Name { get { return core?.Name ?? string.Empty; } }
        public IList<FBDNetworkModel> Children { get { return children; } }
        public FBDSelectModel Select { get { return select; } }
        public Enum_FBDLadderMode LadderMode { get { return Project?.FBDLadderMode ?? Enum_FBDLadderMode.LM_NULL; } }
        public Enum_FBDShowMode ShowMode { get { return Project?.FBDShowMode ?? Enum_FBDShowMode.SM_NULL; } }

        public IFBDDiagramViewModel View
        {
            get { return view; }
            set { view = value; }
        }

        /// <summary>
        /// Kept in the ladder program's description, so it is saved with the program.
        /// </summary>
        public string Comment
        {
            get { return core != null ? core.Description : (comment ?? string.Empty); }
            set
            {
                if (core != null)
                    core.Description = value ?? string.Empty;
                else
                    comment = value;
                IvProp("Comment");
            }
        }

        public bool CanUndo { get { return undos.Count > 0; } }
        public bool CanRedo { get { return redos.Count > 0; } }

        #endregion

        #region Commands

        /// <summary>
        /// Carries the command out and puts it on the undo stack; the redo stack is dropped.
        /// </summary>
        public void Execute(IFBDCommand cmd)
        {
            cmd.Redo();
            undos.Add(cmd);
            foreach (IFBDCommand r in redos)
                r.Dispose();
            redos.Clear();
            _InvokeModify();
        }

        public void Undo()
        {
            if (undos.Count == 0)
                return;
            IFBDCommand cmd = undos[undos.Count - 1];
            undos.RemoveAt(undos.Count - 1);
            cmd.Undo();
            cmd.SelectUndo();
            redos.Add(cmd);
            _InvokeModify();
        }

        public void Redo()
        {
            if (redos.Count == 0)
                return;
            IFBDCommand cmd = redos[redos.Count - 1];
            redos.RemoveAt(redos.Count - 1);
            cmd.Redo();
            cmd.SelectRedo();
            undos.Add(cmd);
            _InvokeModify();
        }

        /// <summary>
        /// Folds the last count commands into one group, so they are undone together.
        /// </summary>
        public void BackGroup(int count)
        {
            count = Math.Min(count, undos.Count);
            FBDCommandGroup group = new FBDCommandGroup(this);
            foreach (IFBDCommand cmd in undos.Skip(undos.Count - count))
                group.Items.Add(cmd);
            undos.RemoveRange(undos.Count - count, count);
            undos.Add(group);
        }

        /// <summary>
        /// A horizontal line on the cell, unless one is there already.
        /// </summary>
        public void AddH(FBDNetworkModel net, int x, int y)
        {
            if (net.GetChild(x, y) is FBDHLineModel)
                Execute(new FBDCommandGroup(this));
            else
                AddU(net, x, y, FBDUnitModel.Create(net, FBDUnitType.HLINE, x, y));
        }

        /// <summary>
        /// A vertical line on the right edge of column x from row y to row y+1, unless one is
        /// there already.
        /// </summary>
        public void AddV(FBDNetworkModel net, int x, int y)
        {
            if (net.GetVLine(x, y) != null)
                Execute(new FBDCommandGroup(this));
            else
                AddU(net, x, y, FBDUnitModel.Create(net, FBDUnitType.VLINE, x, y));
        }

        public void AddU(FBDNetworkModel net, int x, int y, FBDUnitModel unit)
        {
            unit.X = x;
            unit.Y = y;
            FBDReplaceUnitCommand cmd = new FBDReplaceUnitCommand(net);
            cmd.News.Add(unit);
            Execute(cmd);
        }

        /// <summary>
        /// Inserts w columns before column x of the network.
        /// </summary>
        public void InsertC(FBDNetworkModel net, int x, int w)
        {
            Execute(new FBDResizeNetworkCommand(net, x, 0, w, 0));
        }

        /// <summary>
        /// The project is modified, and the instruction list of each network is out of date.
        /// </summary>
        internal void _InvokeModify()
        {
            Project?.InvokeModify(core);
            if (core != null)
                foreach (LadderNetworkModel network in core.Children)
                    network.InvokeChanged(LadderNetworkActions.UPDATE);
        }

        #endregion

        #region Context menu

        /// <summary>
        /// The contact or coil each convertible one becomes, by Inv and by Imme.
        /// </summary>
        private static readonly Dictionary<Enum_FBDUnitType, Enum_FBDUnitType> inverses = new Dictionary<Enum_FBDUnitType, Enum_FBDUnitType>
        {
            { Enum_FBDUnitType.LD, Enum_FBDUnitType.LDI }, { Enum_FBDUnitType.LDI, Enum_FBDUnitType.LD },
            { Enum_FBDUnitType.LDIM, Enum_FBDUnitType.LDIIM }, { Enum_FBDUnitType.LDIIM, Enum_FBDUnitType.LDIM },
        };
        private static readonly Dictionary<Enum_FBDUnitType, Enum_FBDUnitType> immediates = new Dictionary<Enum_FBDUnitType, Enum_FBDUnitType>
        {
            { Enum_FBDUnitType.LD, Enum_FBDUnitType.LDIM }, { Enum_FBDUnitType.LDIM, Enum_FBDUnitType.LD },
            { Enum_FBDUnitType.LDI, Enum_FBDUnitType.LDIIM }, { Enum_FBDUnitType.LDIIM, Enum_FBDUnitType.LDI },
            { Enum_FBDUnitType.OUT, Enum_FBDUnitType.OUTIM }, { Enum_FBDUnitType.OUTIM, Enum_FBDUnitType.OUT },
            { Enum_FBDUnitType.SET, Enum_FBDUnitType.SETIM }, { Enum_FBDUnitType.SETIM, Enum_FBDUnitType.SET },
            { Enum_FBDUnitType.RST, Enum_FBDUnitType.RSTIM }, { Enum_FBDUnitType.RSTIM, Enum_FBDUnitType.RST },
        };

        /// <summary>
        /// Carries out a command of the editor's context menu on the selection, each edit one
        /// undoable step; false if it does not apply there. A lines command may throw an
        /// FBDException for the user.
        /// </summary>
        public bool Edit(Shell.Models.FBDContextMenuCommand cmd)
        {
            FBDNetworkModel net = select.Owner;
            FBDUnitModel unit = select.SelectedItem as FBDUnitModel;
            int x = select.X, y = select.Y;
            if (net == null)
                return false;
            switch (cmd)
            {
                case Shell.Models.FBDContextMenuCommand.InsertAnd: return InsertU(FBDUnitType.AND);
                case Shell.Models.FBDContextMenuCommand.InsertOr: return InsertU(FBDUnitType.OR);
                case Shell.Models.FBDContextMenuCommand.InsertSubRoutine: return InsertU(FBDUnitType.GetType(Enum_FBDUnitType.CALL));
                case Shell.Models.FBDContextMenuCommand.InsertInteruption: return InsertU(FBDUnitType.GetType(Enum_FBDUnitType.ATCH));
                case Shell.Models.FBDContextMenuCommand.InsertHLine: select.LineRight(); return true;
                case Shell.Models.FBDContextMenuCommand.InsertVLine: select.LineDown(); return true;
                case Shell.Models.FBDContextMenuCommand.InsertVLineUp: select.LineUp(); return true;
                case Shell.Models.FBDContextMenuCommand.InsertRow: Execute(new FBDResizeNetworkCommand(net, 0, y, 0, 1)); return true;
                case Shell.Models.FBDContextMenuCommand.InsertColumn: InsertC(net, x, 1); return true;
                case Shell.Models.FBDContextMenuCommand.RemoveRow:
                    // Only a row no block starts on, of a network of more than one.
                    if (net.Height <= 1 || net.Children.Any(u => !(u is FBDVLineModel) && u.Y == y))
                        return false;
                    Execute(new FBDResizeNetworkCommand(net, 0, y, 0, -1));
                    return true;
                case Shell.Models.FBDContextMenuCommand.RemoveColumn:
                    if (net.Width <= 1 || net.Children.Any(u => !(u is FBDHLineModel) && !(u is FBDVLineModel) && u.X <= x && x < u.X + u.Width))
                        return false;
                    Execute(new FBDResizeNetworkCommand(net, x, 0, -1, 0));
                    return true;
                case Shell.Models.FBDContextMenuCommand.InsertNetwork:
                {
                    // A new network before the selected one.
                    FBDReplaceNetworkCommand insert = new FBDReplaceNetworkCommand(this);
                    insert.News.Add(new FBDNetworkModel(this, null, net.ID));
                    insert.NewIDs.Add(net.ID);
                    Execute(insert);
                    return true;
                }
                case Shell.Models.FBDContextMenuCommand.RemoveNetwork:
                {
                    List<FBDNetworkModel> olds = select.SelectedNetworks.DefaultIfEmpty(net).ToList();
                    if (olds.Count >= children.Count)
                        return false;
                    FBDReplaceNetworkCommand remove = new FBDReplaceNetworkCommand(this);
                    foreach (FBDNetworkModel old in olds)
                    {
                        remove.Olds.Add(old);
                        remove.OldIDs.Add(old.ID);
                    }
                    Execute(remove);
                    select.SelectIdle();
                    return true;
                }
                case Shell.Models.FBDContextMenuCommand.InsertBranch:
                case Shell.Models.FBDContextMenuCommand.RemoveRectValue:
                {
                    // One more input of a gate, or its last one off (it keeps two).
                    if (unit?.Type?.IsBranchInputBase() != true)
                        return false;
                    int inputs = unit.Children.Count(v => v.Format.IsInput());
                    bool toremove = cmd == Shell.Models.FBDContextMenuCommand.RemoveRectValue;
                    if (toremove && inputs <= 2)
                        return false;
                    Execute(new FBDReplaceRouteCommand(unit, Enum_FBDValueIO.Input, toremove ? inputs - 1 : inputs, toremove));
                    return true;
                }
                case Shell.Models.FBDContextMenuCommand.Remove:
                {
                    List<FBDUnitModel> units = select.SelectedItems.ToList();
                    if (units.Count == 0 || select.Status == Enum_FBDSelectStatus.CROSS)
                        return false;
                    return Remove(net, units);
                }
                case Shell.Models.FBDContextMenuCommand.RemoveVLine:
                    return net.GetVLine(x, y) != null && Remove(net, new FBDUnitModel[] { net.GetVLine(x, y) });
                case Shell.Models.FBDContextMenuCommand.Config:
                    if (unit?.Core == null || unit is FBDHLineModel || unit is FBDVLineModel)
                        return false;
                    Project?.IFParent?.ShowElementPropertyDialog(unit.Core);
                    return true;
                case Shell.Models.FBDContextMenuCommand.ShowAddress: return Show(Enum_FBDShowMode.Mask, Enum_FBDShowMode.Name);
                case Shell.Models.FBDContextMenuCommand.ShowLabel: return Show(Enum_FBDShowMode.Mask, Enum_FBDShowMode.Alias);
                case Shell.Models.FBDContextMenuCommand.ShowBoth: return Show(Enum_FBDShowMode.Mask, Enum_FBDShowMode.NameAndAlias);
                case Shell.Models.FBDContextMenuCommand.ShowLabelTable: return Show(Enum_FBDShowMode.TABLE, ShowMode ^ Enum_FBDShowMode.TABLE);
                case Shell.Models.FBDContextMenuCommand.ShowDiagramComment:
                case Shell.Models.FBDContextMenuCommand.ShowNetworkComment: return Show(Enum_FBDShowMode.SM_COMMENT, ShowMode ^ Enum_FBDShowMode.SM_COMMENT);
                case Shell.Models.FBDContextMenuCommand.BookLabelChange:
                    net.BookLabel = net.BookLabel == null ? new FBDBookLabel() : null;
                    return true;
                case Shell.Models.FBDContextMenuCommand.BookLabelRemove:
                    foreach (FBDNetworkModel n in children)
                        n.BookLabel = null;
                    return true;
                case Shell.Models.FBDContextMenuCommand.BookLabelUp:
                case Shell.Models.FBDContextMenuCommand.BookLabelDown:
                {
                    // The nearest network above or below with a book label is selected.
                    bool up = cmd == Shell.Models.FBDContextMenuCommand.BookLabelUp;
                    FBDNetworkModel booked = (up ? children.Take(net.ID).Reverse() : children.Skip(net.ID + 1)).FirstOrDefault(n => n.BookLabel != null);
                    if (booked == null)
                        return false;
                    select.SelectCross(booked, 0, 0);
                    return true;
                }
                case Shell.Models.FBDContextMenuCommand.ConvertInv: return Convert(unit, inverses);
                case Shell.Models.FBDContextMenuCommand.ConvertImme: return Convert(unit, immediates);
            }
            return false;
        }

        /// <summary>
        /// A new block of the type on the selected cell, if the cells it covers are free.
        /// </summary>
        public bool InsertU(FBDUnitType type)
        {
            FBDNetworkModel net = select.Owner;
            int x = select.X, y = select.Y;
            if (net == null || select.Status != Enum_FBDSelectStatus.SINGLE || x + type.DefaultWidth > net.Width || y + type.DefaultHeight > net.Height)
                return false;
            for (int i = x; i < x + type.DefaultWidth; i++)
                for (int j = y; j < y + type.DefaultHeight; j++)
                    if (net.GetChild(i, j) != null)
                        return false;
            AddU(net, x, y, FBDUnitModel.Create(net, type, x, y));
            select.SelectClick(net, x, y);
            return true;
        }

        private bool Remove(FBDNetworkModel net, IEnumerable<FBDUnitModel> units)
        {
            FBDReplaceUnitCommand cmd = new FBDReplaceUnitCommand(net);
            foreach (FBDUnitModel unit in units)
                cmd.Olds.Add(unit);
            Execute(cmd);
            cmd.SelectRedo();
            return true;
        }

        /// <summary>
        /// Sets the bits under mask of the project's show mode.
        /// </summary>
        private bool Show(Enum_FBDShowMode mask, Enum_FBDShowMode mode)
        {
            if (Project == null)
                return false;
            Project.FBDShowMode = (ShowMode & ~mask) | (mode & mask);
            view?.RefreshAll();
            return true;
        }

        /// <summary>
        /// The contact or coil takes the place of one of the type it converts to, with its texts.
        /// </summary>
        private bool Convert(FBDUnitModel unit, Dictionary<Enum_FBDUnitType, Enum_FBDUnitType> table)
        {
            Enum_FBDUnitType e;
            if (unit?.Type == null || !table.TryGetValue(unit.Type.E, out e))
                return false;
            FBDUnitModel news = FBDUnitModel.Create(unit.Parent, FBDUnitType.GetType(e), unit.X, unit.Y);
            for (int i = 0; i < Math.Min(unit.Children.Count, news.Children.Count); i++)
                news.Children[i].Text = unit.Children[i].Text;
            FBDReplaceUnitCommand cmd = new FBDReplaceUnitCommand(unit.Parent);
            cmd.Olds.Add(unit);
            cmd.News.Add(news);
            Execute(cmd);
            return true;
        }

        #endregion

        /// <summary>
        /// The pins of the program's blocks whose text matches, as Program > Replace… finds them.
        /// </summary>
        public IEnumerable<FBDValueModel> FindValues(Func<string, bool> matches)
        {
            return children.SelectMany(n => n.Children).SelectMany(u => u.Children).Where(v => matches(v.Text));
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void IvProp(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
