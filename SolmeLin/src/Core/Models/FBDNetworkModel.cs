using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One FBD network: a Width x Height grid of blocks and wires, tied to a ladder network (Core)
    /// that holds the blocks' ladder units. A block covers the cells [X, X+Width) x [Y, Y+Height);
    /// a vertical line stands apart from the cells, on the right edge of its column, and joins the
    /// rows Y to Y+Height. The network keeps a table of the labels its pins use, each backed by the
    /// project's global entry, and turns its blocks into a logical graph to generate instructions.
    /// </summary>
    public class FBDNetworkModel : IFBDNetworkModel, INotifyPropertyChanged, IDisposable
    {
        public const int DefaultWidth = 10;
        public const int DefaultHeight = 5;

        private FBDDiagramModel parent;
        private LadderNetworkModel core;
        private int id;
        private int width;
        private int height;
        private string comment;
        private List<FBDUnitModel> children;
        private List<FBDNetworkLabelTableItem> labels;
        private List<FBDLogicalGraphVertex> lgvs;
        private FBDNetworkViewInfo viewinfo;
        private FBDBookLabel booklabel;

        public FBDNetworkModel(FBDDiagramModel _parent, LadderNetworkModel _core, int _id)
        {
            parent = _parent;
            core = _core;
            comment = _core?.Description;
            id = _id;
            width = DefaultWidth;
            height = DefaultHeight;
            children = new List<FBDUnitModel>();
            labels = new List<FBDNetworkLabelTableItem>();
            lgvs = new List<FBDLogicalGraphVertex>();
        }

        public void Dispose()
        {
            ClearLogicalGraph();
            foreach (FBDUnitModel unit in children.ToArray())
            {
                RemoveChild(unit);
                unit.Dispose();
            }
            foreach (FBDNetworkLabelTableItem label in labels)
                label.Dispose();
            labels.Clear();
            parent = null;
            core = null;
        }

        #region Properties

        public FBDDiagramModel Parent
        {
            get { return parent; }
            set { parent = value; IvProp("Parent"); }
        }

        public int ID
        {
            get { return id; }
            set { id = value; IvProp("ID"); }
        }

        /// <summary>
        /// Setting the ladder network moves the blocks' ladder units (and their operands) and the
        /// comment into it.
        /// </summary>
        public LadderNetworkModel Core
        {
            get { return core; }
            set
            {
                core = value;
                if (core != null)
                    core.Description = Comment;
                foreach (FBDUnitModel unit in children)
                    if (unit.Core != null)
                        unit.Core.Parent = value;
                IvProp("Core");
            }
        }

        public IProjectModel Project { get { return parent?.Project ?? App.IFParent?.Project; } }
        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public IEnumerable<FBDUnitModel> Children { get { return children; } }
        public IList<FBDNetworkLabelTableItem> Labels { get { return labels; } }
        public Enum_FBDLadderMode LadderMode { get { return parent?.LadderMode ?? Enum_FBDLadderMode.LM_NULL; } }
        public Enum_FBDShowMode ShowMode { get { return parent?.ShowMode ?? Enum_FBDShowMode.SM_NULL; } }
        public Enum_FBDEditMode EditMode { get { return Enum_FBDEditMode.EM_ONLY_EDIT; } }

        /// <summary>
        /// Also the ladder network's description, which the instruction list shows.
        /// </summary>
        public string Comment
        {
            get { return comment ?? string.Empty; }
            set
            {
                comment = value;
                if (core != null)
                    core.Description = value ?? string.Empty;
                IvProp("Comment");
            }
        }

        /// <summary>
        /// The editor's display state of this network; the editor sets it with its NetInfos entry.
        /// </summary>
        public FBDNetworkViewInfo ViewInfo
        {
            get { return viewinfo; }
            set { viewinfo = value; }
        }

        public FBDBookLabel BookLabel
        {
            get { return booklabel; }
            set { booklabel = value; IvProp("BookLabel"); }
        }

        public IList<FBDLogicalGraphVertex> LogicalGraph { get { return lgvs; } }

        #endregion

        #region Grid

        /// <summary>
        /// The block covering the cell; vertical lines are not on the cells.
        /// </summary>
        public FBDUnitModel GetChild(int x, int y)
        {
            return children.FirstOrDefault(u => !(u is FBDVLineModel) && u.Inside(x, y));
        }

        /// <summary>
        /// The vertical line on the right edge of column x that joins row y to row y+1.
        /// </summary>
        public FBDVLineModel GetVLine(int x, int y)
        {
            return (FBDVLineModel)children.FirstOrDefault(u => u is FBDVLineModel && u.X == x && y >= u.Y && y < u.Y + u.Height);
        }

        /// <summary>
        /// Puts the block on the grid; a later change of its Parent takes it to that network.
        /// </summary>
        public void SetChild(FBDUnitModel unit)
        {
            if (unit == null || children.Contains(unit))
                return;
            children.Add(unit);
            unit.PropertyChanged += OnChildPropertyChanged;
        }

        /// <summary>
        /// Takes the block off the grid only; its Parent is left as it is.
        /// </summary>
        public void RemoveChild(FBDUnitModel unit)
        {
            if (unit == null || !children.Remove(unit))
                return;
            unit.PropertyChanged -= OnChildPropertyChanged;
        }

        /// <summary>
        /// Takes the olds out of the network and puts the news in (their Parent, grid place and
        /// labels), raising UnitChanged for each.
        /// </summary>
        public void Replace(IEnumerable<FBDUnitModel> olds, IEnumerable<FBDUnitModel> news)
        {
            foreach (FBDUnitModel unit in olds.ToArray())
            {
                RemoveChild(unit);
                unit.Parent = null;
                IvPost(new FBDUnitEventArgs(unit, FBDUnitEventArgs.Types.Remove));
            }
            foreach (FBDUnitModel unit in news.ToArray())
            {
                unit.Parent = this;
                SetChild(unit);
                IvPost(new FBDUnitEventArgs(unit, FBDUnitEventArgs.Types.Add));
            }
        }

        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FBDUnitModel unit = sender as FBDUnitModel;
            if (e.PropertyName != "Parent" || unit == null || unit.Parent == this)
                return;
            RemoveChild(unit);
            unit.Parent?.SetChild(unit);
        }

        #endregion

        #region Resize

        /// <summary>
        /// Inserts h rows before row y: blocks below move down, blocks and vertical lines across
        /// the place grow.
        /// </summary>
        public void InsertRow(int y, int h)
        {
            height += h;
            foreach (FBDUnitModel unit in children.OrderByDescending(u => u.Y).ToArray())
            {
                _Detach(unit);
                if (unit is FBDVLineModel)
                {
                    if (unit.Y >= y)
                        unit.Y += h;
                    else if (y <= unit.Y + unit.Height)
                        unit.InsertRow(y, h);
                }
                else if (unit.Y >= y)
                    unit.InsertRowY(y, h);
                else if (y < unit.Y + unit.Height && !unit.InsertRow(y, h))
                    unit.InsertRowY(y, h);
                _Attach(unit);
            }
            IvResize(0, y, 0, h);
        }

        /// <summary>
        /// Deletes the rows y to y+h-1, which hold no block: blocks below move up, vertical lines
        /// across them shrink.
        /// </summary>
        public void DeleteRow(int y, int h)
        {
            height -= h;
            foreach (FBDUnitModel unit in children.OrderBy(u => u.Y).ToArray())
            {
                _Detach(unit);
                if (unit is FBDVLineModel)
                {
                    if (unit.Y >= y + h)
                        unit.Y -= h;
                    else if (unit.Y + unit.Height >= y + h)
                        unit.RemoveRow(y, h);
                }
                else if (unit.Y >= y + h)
                    unit.RemoveRowY(y, h);
                else if (unit.Y < y && y < unit.Y + unit.Height)
                    unit.RemoveRow(y, h);
                _Attach(unit);
            }
            IvResize(0, y, 0, -h);
        }

        /// <summary>
        /// Inserts w columns before column x: blocks to the right move, horizontal lines that end
        /// on the place grow so that what they join stays joined.
        /// </summary>
        public void InsertColumn(int x, int w)
        {
            width += w;
            foreach (FBDUnitModel unit in children.OrderByDescending(u => u.X).ToArray())
            {
                _Detach(unit);
                if (unit is FBDHLineModel)
                {
                    if (unit.X <= x && x <= unit.X + unit.Width)
                        unit.InsertColumn(x, w);
                    else if (unit.X > x)
                        unit.X += w;
                }
                // A vertical line on the edge of the place stands before the blocks it joins on its
                // right, and goes with them; the lines that join it on the left grow.
                else if (unit.X >= (unit is FBDVLineModel ? x - 1 : x))
                    unit.InsertColumnX(x, w);
                else if (x < unit.X + unit.Width && !unit.InsertColumn(x, w))
                    unit.InsertColumnX(x, w);
                _Attach(unit);
            }
            IvResize(x, 0, w, 0);
        }

        /// <summary>
        /// Deletes the columns x to x+w-1, which hold no block: blocks to the right, and the
        /// vertical line on the right edge of the place, move left; horizontal lines across them
        /// shrink.
        /// </summary>
        public void DeleteColumn(int x, int w)
        {
            width -= w;
            foreach (FBDUnitModel unit in children.OrderBy(u => u.X).ToArray())
            {
                _Detach(unit);
                if (unit is FBDHLineModel)
                {
                    if (unit.X >= x + w)
                        unit.X -= w;
                    else if (unit.X + unit.Width > x && unit.RemoveColumn(x, w) && unit.X > x)
                        unit.X = x;
                }
                else if (unit is FBDVLineModel)
                {
                    if (unit.X >= x + w - 1)
                        unit.X -= w;
                }
                else if (unit.X >= x + w)
                    unit.RemoveColumnX(x, w);
                else if (unit.X < x && x < unit.X + unit.Width)
                    unit.RemoveColumn(x, w);
                _Attach(unit);
            }
            IvResize(x, 0, -w, 0);
        }

        /// <summary>
        /// A block is taken off the grid while it moves, so that its own cells do not block it.
        /// </summary>
        private void _Detach(FBDUnitModel unit)
        {
            unit.MoveBegin();
            RemoveChild(unit);
        }

        private void _Attach(FBDUnitModel unit)
        {
            SetChild(unit);
            unit.MoveEnd();
        }

        private void IvResize(int x, int y, int w, int h)
        {
            IvProp(w != 0 ? "Width" : "Height");
            Resized?.Invoke(this, new FBDNetworkResizeEventArgs(this, x, y, w, h));
        }

        public event FBDNetworkResizeEventHandler Resized;

        #endregion

        #region Labels

        /// <summary>
        /// The label a pin's text names: a name that is neither an address nor a constant.
        /// </summary>
        public static string GetLabelName(FBDValueModel val)
        {
            string text = val?.Text ?? string.Empty;
            if (text.Length == 0)
                return null;
            ValueModel probe = new ValueModel(null, null);
            if (probe.Assert(text) != null || probe.Base != ValueModel.Bases.NULL || probe.IsLocal)
                return null;
            return text;
        }

        /// <summary>
        /// Binds the pin to this network's entry for its label, made on first use from the
        /// project's global entry.
        /// </summary>
        public void CreateLabel(FBDValueModel val)
        {
            string name = GetLabelName(val);
            if (name == null)
                return;
            FBDNetworkLabelTableItem item = labels.FirstOrDefault(l => l.Label.Equals(name));
            if (item == null)
            {
                FBDGlobalLabelTableItem global = Project?.CreateLabel(name) as FBDGlobalLabelTableItem;
                if (global == null)
                    return;
                item = new FBDNetworkLabelTableItem(this, global);
                int index = labels.FindIndex(l => string.CompareOrdinal(l.Label, name) > 0);
                labels.Insert(index < 0 ? labels.Count : index, item);
                IvProp("Labels");
            }
            item.RefCount++;
            val.Label = item;
        }

        /// <summary>
        /// Unbinds the pin; an entry no pin uses any more leaves the table and gives back its
        /// reference to the global entry.
        /// </summary>
        public void RemoveLabel(FBDValueModel val)
        {
            FBDNetworkLabelTableItem item = val?.Label as FBDNetworkLabelTableItem;
            if (item == null)
                return;
            if (item.Parent != this)
            {
                if (item.Parent != null)
                    item.Parent.RemoveLabel(val);
                else
                    val.Label = null;
                return;
            }
            val.Label = null;
            if (--item.RefCount > 0)
                return;
            string name = item.Label;
            labels.Remove(item);
            item.Dispose();
            Project?.RemoveLabel(name);
            IvProp("Labels");
        }

        #endregion

        #region Logical graph

        /// <summary>
        /// Builds the logical graph: one vertex for each set of joined pins (wires and vertical
        /// lines join the edges of cells), and through each block an edge from every input pin
        /// it can be wired to, to every such output pin. Sets FBDValueModel.LGV and
        /// FBDUnitModel.LGV0/LGV1.
        /// </summary>
        public IList<FBDLogicalGraphVertex> CreateLogicalGraph()
        {
            ClearLogicalGraph();
            // A point is the right edge of cell (c, r); union-find over the points.
            Dictionary<long, long> roots = new Dictionary<long, long>();
            Func<long, long> find = null;
            find = k =>
            {
                long r;
                if (!roots.TryGetValue(k, out r) || r == k)
                    return k;
                r = find(r);
                roots[k] = r;
                return r;
            };
            Action<long, long> union = (a, b) => { long ra = find(a), rb = find(b); if (ra != rb) roots[ra] = rb; };
            Func<int, int, long> point = (c, r) => ((long)c << 32) | (uint)r;
            foreach (FBDUnitModel line in children.Where(u => u is FBDHLineModel))
                for (int c = line.X - 1; c < line.X + line.Width; c++)
                    union(point(c, line.Y), point(line.X - 1, line.Y));
            foreach (FBDUnitModel line in children.Where(u => u is FBDVLineModel))
                for (int r = line.Y; r <= line.Y + line.Height; r++)
                    union(point(line.X, r), point(line.X, line.Y));

            List<FBDUnitModel> units = children.Where(u => !(u is FBDHLineModel) && !(u is FBDVLineModel)).ToList();
            units.Sort((u0, u1) => u0.CompareTo(u1));
            Dictionary<long, List<FBDValueModel>> nodes = new Dictionary<long, List<FBDValueModel>>();
            foreach (FBDUnitModel unit in units)
                foreach (FBDValueModel val in unit.Children.Where(v => IsLinkable(v)))
                {
                    long k = find(val.Format.IsInput()
                        ? point(unit.X - 1, unit.Y + val.Y)
                        : point(unit.X + unit.Width - 1, unit.Y + val.Y));
                    if (!nodes.ContainsKey(k))
                        nodes.Add(k, new List<FBDValueModel>());
                    nodes[k].Add(val);
                }
            foreach (List<FBDValueModel> vals in nodes.Values)
            {
                FBDValueModel val = vals.FirstOrDefault(v => v.Format.IsInput() && v.Text.Length > 0) ?? vals[0];
                FBDLogicalGraphVertex lgv = new FBDLogicalGraphVertex(val.Parent, val);
                lgvs.Add(lgv);
                foreach (FBDValueModel v in vals)
                    v.LGV = lgv;
            }
            foreach (FBDUnitModel unit in units)
            {
                List<FBDValueModel> ins = unit.Children.Where(v => IsLinkable(v) && v.Format.IsInput()).ToList();
                List<FBDValueModel> outs = unit.Children.Where(v => IsLinkable(v) && v.Format.IsOutput()).ToList();
                unit.LGV0 = ins.FirstOrDefault()?.LGV;
                unit.LGV1 = outs.FirstOrDefault()?.LGV;
                // A compare block takes no wire: its result starts from a node of its own.
                if (ins.Count == 0 && unit.Type.IsCompareBase())
                {
                    FBDLogicalGraphVertex source = new FBDLogicalGraphVertex(unit, null);
                    lgvs.Add(source);
                    foreach (FBDValueModel vout in outs)
                    {
                        FBDLogicalGraphEdge lge = new FBDLogicalGraphEdge(source, vout.LGV, unit, null, vout);
                        source.NextEdges.Add(lge);
                        vout.LGV.BackEdges.Add(lge);
                    }
                }
                foreach (FBDValueModel vin in ins)
                    foreach (FBDValueModel vout in outs)
                    {
                        FBDLogicalGraphEdge lge = new FBDLogicalGraphEdge(vin.LGV, vout.LGV, unit, vin, vout);
                        vin.LGV.NextEdges.Add(lge);
                        vout.LGV.BackEdges.Add(lge);
                    }
                // A block with nothing to wire on its right is emitted after its input line.
                if (outs.Count == 0 && unit.LGV0 != null && _IsOutput(unit))
                    unit.LGV0.UnitNext = unit;
            }
            return lgvs;
        }

        public void ClearLogicalGraph()
        {
            foreach (FBDLogicalGraphVertex lgv in lgvs)
                lgv.Dispose();
            lgvs.Clear();
            foreach (FBDUnitModel unit in children)
            {
                unit.LGV0 = unit.LGV1 = null;
                foreach (FBDValueModel val in unit.Children)
                    val.LGV = null;
            }
        }

        /// <summary>
        /// Pins that take a wire: routable ones; of a contact or coil only EN and ENO.
        /// </summary>
        private static bool IsLinkable(FBDValueModel val)
        {
            return val?.Format != null && val.Format.CanRoute &&
                (val.Parent.Type.Shape != Enum_FBDUnitShape.RECT2IO || val.Format.IsEn());
        }

        private static bool _IsOutput(FBDUnitModel unit)
        {
            return unit.Core?.Shape == LadderUnitModel.Shapes.Output || unit.Core?.Shape == LadderUnitModel.Shapes.OutputRect;
        }

        /// <summary>
        /// The vertices where generation starts: the ends of the graph and the inputs of blocks
        /// emitted after them, in the order of their blocks.
        /// </summary>
        private IEnumerable<FBDLogicalGraphVertex> _GetEnds()
        {
            return lgvs.Where(v => v.NextEdges.Count == 0 || v.UnitNext != null)
                .OrderBy(v => v.Unit, Comparer<FBDUnitModel>.Create((u0, u1) => u0.CompareTo(u1)))
                .ThenBy(v => v.Val?.Y ?? 0);
        }

        /// <summary>
        /// Generates the network's output instructions in data-flow order and returns null, or
        /// returns the first wiring error: a line that feeds itself (Short) or an input of an
        /// output block, a gate or a routed block whose line carries nothing (Open).
        /// </summary>
        public FBDLogicalGraphError GenInst(IList<PLCInstruction> insts)
        {
            CreateLogicalGraph();
            foreach (FBDLogicalGraphVertex lgv in lgvs)
                lgv.GenInstStart();
            FBDLogicalGraphError error = lgvs.Select(v => v.Error).FirstOrDefault(e => e != null);
            foreach (FBDLogicalGraphVertex lgv in lgvs)
                foreach (FBDLogicalGraphEdge lge in lgv.BackEdges)
                    if (error == null && (_IsOutput(lge.Unit) || lge.Unit.Type.IsBranchInputBase() || lge.Unit.Type.IsRoutedBase()) && lge.From.Expr == null)
                        error = lge.Error = FBDLogicalGraphError.Open;
            if (error == null)
            {
                int start = insts.Count;
                foreach (FBDLogicalGraphVertex lgv in _GetEnds().ToArray())
                    lgv.GenInst(insts);
                for (int i = start; i < insts.Count; i++)
                {
                    insts[i].Network = core;
                    insts[i].Diagram = core?.Parent;
                }
            }
            foreach (FBDLogicalGraphVertex lgv in lgvs)
                lgv.GenInstEnd();
            return error;
        }

        /// <summary>
        /// The output blocks in the order GenInst emits them.
        /// </summary>
        public void GenOutput(IList<FBDUnitModel> outputs)
        {
            CreateLogicalGraph();
            foreach (FBDLogicalGraphVertex lgv in _GetEnds().ToArray())
                lgv.GenOutput(outputs);
        }

        #endregion

        #region Save & Load

        public void Save(BinaryWriter bw)
        {
            bw.Write(width);
            bw.Write(height);
            bw.Write(Comment);
            bw.Write(children.Count);
            foreach (FBDUnitModel unit in children)
                unit.Save(bw);
        }

        public void Load(BinaryReader br)
        {
            FBDUnitModel[] olds = children.ToArray();
            Replace(olds, new FBDUnitModel[0]);
            foreach (FBDUnitModel unit in olds)
                unit.Dispose();
            width = br.ReadInt32();
            height = br.ReadInt32();
            Comment = br.ReadString();
            int count = br.ReadInt32();
            List<FBDUnitModel> units = new List<FBDUnitModel>();
            for (int i = 0; i < count; i++)
                units.Add(FBDUnitModel.Load(this, br));
            Replace(new FBDUnitModel[0], units);
            IvProp("Width");
            IvProp("Height");
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public void IvProp(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event FBDUnitEventHandler UnitChanged;

        public void IvPost(FBDUnitEventArgs e)
        {
            UnitChanged?.Invoke(this, e);
        }

        #endregion
    }
}
