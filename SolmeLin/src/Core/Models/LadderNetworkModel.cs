using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using SolmeLin.Global;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One network (rung) of a diagram: a grid of units, the vertical lines between rows, one row
    /// model per row, and the network's brief, description and mask. A vertical line at (X, Y)
    /// joins row Y and row Y+1 on the right side of column X.
    /// </summary>
    public class LadderNetworkModel : ILadderNetworkModel, INotifyPropertyChanged, IDisposable
    {
        private LadderDiagramModel parent;
        private int id;
        private string brief;
        private string description;
        private int rowcount;
        private bool ismasked;
        private bool isexpand;
        private bool isbriefexpand;
        private bool isdisposed;
        private Dictionary<long, LadderUnitModel> children;
        private Dictionary<long, LadderUnitModel> vlines;
        private List<LadderRowModel> rows;
        private IViewModel view;
        private ITextLineNetworkInfo textinfo;
        private InstructionNetworkModel inst;

        public LadderNetworkModel(LadderDiagramModel _parent, int _id)
        {
            parent = _parent;
            id = _id;
            brief = string.Empty;
            description = string.Empty;
            isexpand = true;
            children = new Dictionary<long, LadderUnitModel>();
            vlines = new Dictionary<long, LadderUnitModel>();
            rows = new List<LadderRowModel>();
            RowCount = 1;
            inst = new InstructionNetworkModel(this);
        }

        private static long Key(int x, int y)
        {
            return ((long)y << 32) | (uint)x;
        }

        #region Properties

        public LadderDiagramModel Parent { get { return parent; } set { parent = value; } }
        IModel IModel.Parent { get { return parent; } }
        public IViewModel View { get { return view; } set { view = value; } }

        public int ID
        {
            get { return id; }
            set { id = value; InvokePropertyChanged("ID"); }
        }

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

        /// <summary>
        /// Number of rows. The row models (comments, extension lines) are made when first asked
        /// for.
        /// </summary>
        public int RowCount
        {
            get { return rowcount; }
            set
            {
                rowcount = Math.Max(0, value);
                while (rows.Count > rowcount)
                {
                    rows[rows.Count - 1].Dispose();
                    rows.RemoveAt(rows.Count - 1);
                }
                InvokePropertyChanged("RowCount");
            }
        }

        /// <summary>
        /// A masked network is kept but not compiled.
        /// </summary>
        public bool IsMasked
        {
            get { return ismasked; }
            set { ismasked = value; InvokePropertyChanged("IsMasked"); }
        }

        public bool IsExpand
        {
            get { return isexpand; }
            set { isexpand = value; InvokePropertyChanged("IsExpand"); }
        }

        public bool IsBriefExpand
        {
            get { return isbriefexpand; }
            set { isbriefexpand = value; InvokePropertyChanged("IsBriefExpand"); }
        }

        /// <summary>
        /// Number of columns of a row, the last one being the output column.
        /// </summary>
        public int Width { get { return parent?.Parent?.LadderXCapacity ?? GlobalSetting.LadderXCapacity; } }

        public IEnumerable<LadderUnitModel> Children { get { return children.Values; } }
        public IEnumerable<LadderUnitModel> VLines { get { return vlines.Values; } }
        public IEnumerable<LadderRowModel> Rows
        {
            get
            {
                GetRow(rowcount - 1);
                return rows;
            }
        }

        public LadderModes LadderMode { get { return parent?.LadderMode ?? LadderModes.Edit; } }
        public bool IsCommentMode { get { return parent?.IsCommentMode ?? false; } }
        public IValueManager ValueManager { get { return parent?.ValueManager; } }
        public IInteractionFacade IFParent { get { return parent?.IFParent; } }
        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// Text-view data; a text-line view attaches it while it shows this network.
        /// </summary>
        public ITextLineNetworkInfo TextInfo { get { return textinfo; } set { textinfo = value; } }

        /// <summary>
        /// The network's instruction list, compiled by its Update.
        /// </summary>
        public InstructionNetworkModel Inst { get { return inst; } }

        #endregion

        #region Grid

        /// <summary>
        /// The unit at a cell, or null for an empty cell. X may go past the row width for the
        /// cells of an extension line.
        /// </summary>
        public LadderUnitModel GetChild(int x, int y)
        {
            LadderUnitModel unit;
            return children.TryGetValue(Key(x, y), out unit) ? unit : null;
        }

        public LadderUnitModel GetVLine(int x, int y)
        {
            LadderUnitModel unit;
            return vlines.TryGetValue(Key(x, y), out unit) ? unit : null;
        }

        /// <summary>
        /// The units with x1 ≤ X ≤ x2 and y1 ≤ Y ≤ y2.
        /// </summary>
        public IEnumerable<LadderUnitModel> GetChildRange(int x1, int x2, int y1, int y2)
        {
            return children.Values.Where(u => u.X >= x1 && u.X <= x2 && u.Y >= y1 && u.Y <= y2);
        }

        public LadderRowModel GetRow(int y)
        {
            if (y < 0 || y >= rowcount) return null;
            while (rows.Count <= y) rows.Add(new LadderRowModel(this, rows.Count));
            return rows[y];
        }

        /// <summary>
        /// Places a unit (a vertical line goes with the lines) at its X and Y, replacing and
        /// disposing the unit there; the rows grow to hold it.
        /// </summary>
        public void Add(LadderUnitModel unit)
        {
            Dictionary<long, LadderUnitModel> grid = unit.Type == LadderUnitModel.Types.VLINE ? vlines : children;
            long key = Key(unit.X, unit.Y);
            LadderUnitModel old;
            if (grid.TryGetValue(key, out old) && old != unit)
            {
                old.InvokeChanged(LadderUnitAction.REMOVE);
                old.Dispose();
            }
            grid[key] = unit;
            unit.Parent = this;
            if (unit.Y >= rowcount) RowCount = unit.Y + 1;
            unit.InvokeChanged(LadderUnitAction.ADD);
            InvokeChanged(LadderNetworkActions.UPDATE);
        }

        /// <summary>
        /// Takes a unit off the grid; its operands leave the value manager.
        /// </summary>
        public void Remove(LadderUnitModel unit)
        {
            Dictionary<long, LadderUnitModel> grid = unit.Type == LadderUnitModel.Types.VLINE ? vlines : children;
            long key = Key(unit.X, unit.Y);
            LadderUnitModel old;
            if (!grid.TryGetValue(key, out old) || old != unit) return;
            grid.Remove(key);
            unit.InvokeChanged(LadderUnitAction.REMOVE);
            unit.Parent = null;
            InvokeChanged(LadderNetworkActions.UPDATE);
        }

        #endregion

        #region ILadderNetworkModel

        ILadderUnitModel ILadderNetworkModel.GetChild(int x, int y) { return GetChild(x, y); }
        ILadderUnitModel ILadderNetworkModel.GetVLine(int x, int y) { return GetVLine(x, y); }
        ILadderRowModel ILadderNetworkModel.GetRow(int y) { return GetRow(y); }

        #endregion

        #region Save / Load

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("ID", id);
            xele.SetAttributeValue("Brief", brief);
            xele.SetAttributeValue("Description", description);
            xele.SetAttributeValue("RowCount", rowcount);
            xele.SetAttributeValue("IsMasked", ismasked);
            foreach (LadderUnitModel unit in children.Values.Concat(vlines.Values))
            {
                XElement xunit = new XElement("Unit");
                unit.Save(xunit);
                xele.Add(xunit);
            }
        }

        public void Load(XElement xele)
        {
            Clear();
            id = (int?)xele.Attribute("ID") ?? id;
            brief = (string)xele.Attribute("Brief") ?? string.Empty;
            description = (string)xele.Attribute("Description") ?? string.Empty;
            ismasked = (bool?)xele.Attribute("IsMasked") ?? false;
            RowCount = (int?)xele.Attribute("RowCount") ?? 1;
            foreach (XElement xunit in xele.Elements("Unit"))
                Add(LadderUnitModel.Create(this, xunit));
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(id);
            writer.Write(brief);
            writer.Write(description);
            writer.Write(rowcount);
            writer.Write(ismasked);
            writer.Write(children.Count + vlines.Count);
            foreach (LadderUnitModel unit in children.Values.Concat(vlines.Values))
                unit.Save(writer);
            writer.Write(rows.Count);
            foreach (LadderRowModel row in rows)
                SaveComments(row, writer);
        }

        /// <summary>
        /// A row's comments, which LadderCommentEditDialog edits: whether it has a line comment
        /// and its text, then the count of unit comments and the column and text of each. The
        /// comment classes cache WPF text; kept apart so that Save and Load stay free of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveComments(LadderRowModel row, BinaryWriter writer)
        {
            writer.Write(row.LineCmt != null);
            if (row.LineCmt != null) writer.Write(row.LineCmt.Text);
            writer.Write(row.UnitCmts.Count);
            foreach (LadderUnitComment cmt in row.UnitCmts)
            {
                writer.Write(cmt.X);
                writer.Write(cmt.Text);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadComments(LadderRowModel row, BinaryReader reader)
        {
            if (reader.ReadBoolean())
                row.LineCmt = new LadderLineComment(this) { Y = row.ID, Text = reader.ReadString() };
            for (int count = reader.ReadInt32(); count > 0; count--)
                row.UnitCmts.Add(new LadderUnitComment(this) { X = reader.ReadInt32(), Y = row.ID, Text = reader.ReadString() });
        }

        public void Load(BinaryReader reader)
        {
            Clear();
            id = reader.ReadInt32();
            brief = reader.ReadString();
            description = reader.ReadString();
            RowCount = reader.ReadInt32();
            ismasked = reader.ReadBoolean();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                Add(LadderUnitModel.Create(this, reader));
            count = reader.ReadInt32();
            for (int y = 0; y < count; y++)
                LoadComments(GetRow(y), reader);
        }

        private void Clear()
        {
            foreach (LadderUnitModel unit in children.Values.Concat(vlines.Values).ToList())
                unit.Dispose();
            children.Clear();
            vlines.Clear();
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        public event LadderNetworkChangedEventHandler Changed;

        public void InvokeChanged(LadderNetworkActions action)
        {
            Changed?.Invoke(this, new LadderNetworkChangedEventArgs(action));
        }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            inst.Dispose();
            Clear();
            foreach (LadderRowModel row in rows) row.Dispose();
            rows.Clear();
            parent = null;
            PropertyChanged = null;
            Changed = null;
        }

        #endregion
    }
}
