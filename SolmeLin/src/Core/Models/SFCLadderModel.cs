using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Global;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The SFC chart of a diagram: units on a grid of Width columns and Height rows, each at its
    /// own cell (X, Y); steps sit on even rows and routes (transitions, branches, merges) between
    /// them. After every change the units are linked again (the Up and Down links that code
    /// generation follows), checked (SetCheckResult), and Changed is raised.
    /// </summary>
    public class SFCLadderModel : IModel
    {
        private const int DefaultHeight = 32;

        private LadderDiagramModel parent;
        private List<SFCUnitModel> children;
        private int width;
        private int height;
        private IViewModel view;

        public SFCLadderModel(LadderDiagramModel _parent)
        {
            parent = _parent;
            children = new List<SFCUnitModel>();
            width = GlobalSetting.SFCMaxColumn;
            height = DefaultHeight;
            if (parent != null)
                parent.PropertyChanged += OnParentPropertyChanged;
        }

        public void Dispose()
        {
            if (parent != null)
                parent.PropertyChanged -= OnParentPropertyChanged;
            Clear();
            parent = null;
            view = null;
        }

        #region Properties

        public LadderDiagramModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }

        public IViewModel View
        {
            get { return view; }
            set { view = value; }
        }

        public IInteractionFacade IFParent { get { return parent?.IFParent ?? App.IFParent; } }

        /// <summary>
        /// Follows the diagram; each unit keeps a copy.
        /// </summary>
        public bool IsCommentMode { get { return parent?.IsCommentMode ?? false; } }

        public LadderModes LadderMode { get { return parent?.LadderMode ?? LadderModes.Edit; } }

        /// <summary>
        /// Columns; it grows to hold every unit.
        /// </summary>
        public int Width { get { return width; } }

        /// <summary>
        /// Rows; it grows to hold every unit.
        /// </summary>
        public int Height { get { return height; } }

        public IEnumerable<SFCUnitModel> Children { get { return children; } }

        /// <summary>
        /// The unit whose cell is (x, y); null for an empty cell.
        /// </summary>
        public SFCUnitModel GetChild(int x, int y)
        {
            return children.FirstOrDefault(u => u.X == x && u.Y == y);
        }

        #endregion

        #region Edit

        /// <summary>
        /// Raised after every change with the units taken away, added and moved.
        /// </summary>
        public event SFCLadderEventHandler Changed;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Puts the unit at its cell, in place of the unit that held the cell (which is disposed).
        /// </summary>
        public void Add(SFCUnitModel unit)
        {
            SFCUnitModel old = GetChild(unit.X, unit.Y);
            if (old != null)
                children.Remove(old);
            Attach(unit);
            Update(old != null ? new SFCUnitModel[] { old } : null, new SFCUnitModel[] { unit }, null);
            old?.Dispose();
        }

        /// <summary>
        /// Takes the unit away and disposes it.
        /// </summary>
        public void Remove(SFCUnitModel unit)
        {
            if (!children.Remove(unit)) return;
            Update(new SFCUnitModel[] { unit }, null, null);
            unit.Dispose();
        }

        /// <summary>
        /// Inserts empty rows y1..y2; the units from row y1 on move down.
        /// </summary>
        public void InsertRow(int y1, int y2)
        {
            int count = y2 - y1 + 1;
            List<SFCUnitModel> moved = children.Where(u => u.Y >= y1).ToList();
            foreach (SFCUnitModel unit in moved)
                unit.Y += count;
            SetSize(width, height + count);
            Update(null, null, moved);
        }

        /// <summary>
        /// Deletes rows y1..y2 with their units; the units below move up.
        /// </summary>
        public void DeleteRow(int y1, int y2)
        {
            int count = y2 - y1 + 1;
            List<SFCUnitModel> removed = children.Where(u => u.Y >= y1 && u.Y <= y2).ToList();
            children.RemoveAll(u => removed.Contains(u));
            List<SFCUnitModel> moved = children.Where(u => u.Y > y2).ToList();
            foreach (SFCUnitModel unit in moved)
                unit.Y -= count;
            SetSize(width, Math.Max(1, height - count));
            Update(removed, null, moved);
            removed.ForEach(u => u.Dispose());
        }

        /// <summary>
        /// Inserts empty columns x1..x2; units and branch or merge columns from x1 on move right.
        /// </summary>
        public void InsertColumn(int x1, int x2)
        {
            int count = x2 - x1 + 1;
            List<SFCUnitModel> moved = new List<SFCUnitModel>();
            foreach (SFCUnitModel unit in children)
            {
                if (unit is SFCBranchModel branch)
                {
                    if (branch.XEnd < x1) continue;
                    branch.InsertColumn(x1, x2);
                }
                else if (unit is SFCMergeModel merge)
                {
                    if (merge.XEnd < x1) continue;
                    merge.InsertColumn(x1, x2);
                }
                else if (unit.X >= x1)
                {
                    unit.X += count;
                }
                else continue;
                moved.Add(unit);
            }
            SetSize(width + count, height);
            Update(null, null, moved);
        }

        /// <summary>
        /// Deletes columns x1..x2 with their units and branch or merge columns; what stands right
        /// of them moves left. A branch or merge left without columns goes too.
        /// </summary>
        public void DeleteColumn(int x1, int x2)
        {
            int count = x2 - x1 + 1;
            List<SFCUnitModel> removed = new List<SFCUnitModel>();
            List<SFCUnitModel> moved = new List<SFCUnitModel>();
            foreach (SFCUnitModel unit in children)
            {
                if (unit is SFCBranchModel branch)
                {
                    if (branch.XEnd < x1) continue;
                    branch.DeleteColumn(x1, x2);
                    (branch.Children.Count == 0 ? removed : moved).Add(unit);
                }
                else if (unit is SFCMergeModel merge)
                {
                    if (merge.XEnd < x1) continue;
                    merge.DeleteColumn(x1, x2);
                    (merge.Children.Count == 0 ? removed : moved).Add(unit);
                }
                else if (unit.X >= x1 && unit.X <= x2)
                {
                    removed.Add(unit);
                }
                else if (unit.X > x2)
                {
                    unit.X -= count;
                    moved.Add(unit);
                }
            }
            children.RemoveAll(u => removed.Contains(u));
            SetSize(Math.Max(1, width - count), height);
            Update(removed, null, moved);
            removed.ForEach(u => u.Dispose());
        }

        private void Attach(SFCUnitModel unit)
        {
            unit.Parent = this;
            unit.IsCommentMode = IsCommentMode;
            unit.LadderMode = LadderMode;
            children.Add(unit);
            SetSize(Math.Max(width, unit.X + unit.Width), Math.Max(height, unit.Y + 1));
        }

        private void SetSize(int _width, int _height)
        {
            if (width != _width)
            {
                width = _width;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Width"));
            }
            if (height != _height)
            {
                height = _height;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Height"));
            }
        }

        private void Update(IEnumerable<SFCUnitModel> oldunits, IEnumerable<SFCUnitModel> newunits, IEnumerable<SFCUnitModel> moveunits)
        {
            Relink();
            Changed?.Invoke(this, new SFCLadderEventArgs(oldunits, newunits, moveunits));
        }

        private void Clear()
        {
            foreach (SFCUnitModel unit in children)
                unit.Dispose();
            children.Clear();
        }

        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsCommentMode":
                    foreach (SFCUnitModel unit in children)
                    {
                        unit.IsCommentMode = IsCommentMode;
                        unit.View?.Update();
                    }
                    break;
                case "LadderMode":
                    foreach (SFCUnitModel unit in children)
                        unit.LadderMode = LadderMode;
                    break;
            }
        }

        #endregion

        #region Links and check

        /// <summary>
        /// The unit whose lower end meets column x in row y: a branch at one of its columns, any
        /// other unit at its own cell.
        /// </summary>
        private SFCUnitModel BottomAt(int x, int y)
        {
            foreach (SFCUnitModel unit in children.Where(u => u.Y == y))
            {
                if (unit is SFCBranchModel branch)
                {
                    if (branch.Children.Any(o => o.Children.Any(a => a.X == x))) return unit;
                }
                else if (unit.X == x) return unit;
            }
            return null;
        }

        /// <summary>
        /// The unit whose upper end meets column x in row y: a merge at one of its columns, any
        /// other unit at its own cell.
        /// </summary>
        private SFCUnitModel TopAt(int x, int y)
        {
            foreach (SFCUnitModel unit in children.Where(u => u.Y == y))
            {
                if (unit is SFCMergeModel merge)
                {
                    if (merge.Children.Any(o => o.Children.Any(a => a.X == x))) return unit;
                }
                else if (unit.X == x) return unit;
            }
            return null;
        }

        /// <summary>
        /// The first unit above (x, y) in column x, past lines.
        /// </summary>
        private SFCUnitModel Above(int x, int y)
        {
            for (int yy = y - 1; yy >= 0; yy--)
            {
                SFCUnitModel unit = BottomAt(x, yy);
                if (!(unit is SFCLineModel)) return unit;
            }
            return null;
        }

        /// <summary>
        /// The first unit below (x, y) in column x, past lines.
        /// </summary>
        private SFCUnitModel Below(int x, int y)
        {
            for (int yy = y + 1; yy < height; yy++)
            {
                SFCUnitModel unit = TopAt(x, yy);
                if (!(unit is SFCLineModel)) return unit;
            }
            return null;
        }

        internal void Relink()
        {
            foreach (SFCUnitModel unit in children)
            {
                string error = null;
                if (unit is SFCStateModel state)
                {
                    state.Up = Above(state.X, state.Y) as SFCRouteModel;
                    state.Down = Below(state.X, state.Y) as SFCRouteModel;
                    state.DownMerge = (state.Down as SFCMergeModel)?.Children.SelectMany(o => o.Children).FirstOrDefault(a => a.X == state.X);
                    if (state.Y > 0 && state.Up == null)
                        error = Message("状态上方缺少转移。", "No transition above the step.");
                }
                else if (unit is SFCJumpModel jump)
                {
                    jump.Up = Above(jump.X, jump.Y) as SFCRouteModel;
                    if (jump.Up == null)
                        error = Message("跳转上方缺少转移。", "No transition above the jump.");
                }
                else if (unit is SFCEndModel end)
                {
                    end.Up = Above(end.X, end.Y) as SFCRouteModel;
                    if (end.Up == null)
                        error = Message("结束上方缺少转移。", "No transition above the end.");
                }
                else if (unit is SFCTransformModel trans)
                {
                    trans.Up = Above(trans.X, trans.Y);
                    trans.Down = Below(trans.X, trans.Y);
                    if (!(trans.Up is SFCStateModel) || trans.Down == null)
                        error = Message("转移需要上方的状态和下方的目标。", "A transition needs a step above and a target below.");
                    error = error ?? ExprError(trans.Expr);
                }
                else if (unit is SFCBranchModel branch)
                {
                    branch.Up = Above(branch.X, branch.Y) as SFCStateModel;
                    foreach (SFCOrBranchModel or in branch.Children)
                    {
                        foreach (SFCAndBranchModel and in or.Children)
                        {
                            and.Down = Below(and.X, branch.Y);
                            if (and.Down == null)
                                error = Message("分支下方缺少目标。", "A branch column leads nowhere.");
                        }
                        error = error ?? ExprError(or.Expr);
                    }
                    if (branch.Up == null)
                        error = Message("分支上方缺少状态。", "No step above the branch.");
                }
                else if (unit is SFCMergeModel merge)
                {
                    merge.Down = Below(merge.X, merge.Y);
                    foreach (SFCOrMergeModel or in merge.Children)
                    {
                        foreach (SFCAndMergeModel and in or.Children)
                        {
                            and.Up = Above(and.X, merge.Y) as SFCStateModel;
                            if (and.Up == null)
                                error = Message("合并上方缺少状态。", "A merge column has no step above.");
                        }
                        error = error ?? ExprError(or.Expr);
                    }
                    if (merge.Down == null)
                        error = Message("合并下方缺少目标。", "The merge leads nowhere.");
                }
                foreach (SFCUnitOutput output in unit.Outputs)
                {
                    if (output.Condition != null && output.Condition.Text.Length > 0)
                        error = error ?? ExprError(output.Condition);
                    foreach (SFCOutputCommand command in output.Outputs)
                        error = error ?? CommandError(command);
                }
                unit.SetCheckResult(error != null ? SFCUnitModel.Status.Error : SFCUnitModel.Status.Accept, error);
            }
        }

        private static string ExprError(SFCExpression expr)
        {
            if (expr == null)
                return Message("缺少条件。", "The condition is missing.");
            return expr.Errors.FirstOrDefault()?.Message;
        }

        /// <summary>
        /// Why a command builds no unit, null when it builds one.
        /// </summary>
        private static string CommandError(SFCOutputCommand command)
        {
            try
            {
                command.UnitCreate();
            }
            catch (SFCActionException e)
            {
                return e.Message;
            }
            command.UnitFree();
            return null;
        }

        private static string Message(string zh, string en)
        {
            return App.CultureIsZH_CN() ? zh : en;
        }

        #endregion

        #region Save / Load

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("Width", width);
            xele.SetAttributeValue("Height", height);
            foreach (SFCUnitModel unit in children)
            {
                XElement xunit = new XElement("Unit");
                unit.Save(xunit);
                xele.Add(xunit);
            }
        }

        public void Load(XElement xele)
        {
            Clear();
            width = (int?)xele.Attribute("Width") ?? GlobalSetting.SFCMaxColumn;
            height = (int?)xele.Attribute("Height") ?? DefaultHeight;
            foreach (XElement xunit in xele.Elements("Unit"))
            {
                SFCUnitModel unit = SFCUnitModel.Load(this, xunit);
                if (unit != null)
                    Attach(unit);
            }
            Update(null, children.ToArray(), null);
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(width);
            writer.Write(height);
            writer.Write(children.Count);
            foreach (SFCUnitModel unit in children)
                unit.Save(writer);
        }

        /// <summary>
        /// Reads what Save(BinaryWriter) wrote.
        /// </summary>
        /// <exception cref="InvalidDataException">A unit of unknown type, after which nothing can be read.</exception>
        public void Load(BinaryReader reader)
        {
            Clear();
            width = reader.ReadInt32();
            height = reader.ReadInt32();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                SFCUnitModel unit = SFCUnitModel.Load(this, reader);
                if (unit == null)
                    throw new InvalidDataException("Unknown SFC unit type.");
                Attach(unit);
            }
            Update(null, children.ToArray(), null);
        }

        #endregion
    }
}
