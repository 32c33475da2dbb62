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
        private void _InvokeModify()
        {
            Project?.InvokeModify(core);
            if (core != null)
                foreach (LadderNetworkModel network in core.Children)
                    network.InvokeChanged(LadderNetworkActions.UPDATE);
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void IvProp(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
