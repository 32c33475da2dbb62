using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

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
    /// Compare pairs what differs between it and the project in front.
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
            foreach (CompareLadderPair pair in ladderpairs)
                pair.Dispose();
            foreach (CompareModbusPair pair in modbuspairs)
                pair.Dispose();

            ifparent = null;
            device = null;
            password = null;
            diagrams = null;
            funcblocks = null;
            modbus = null;
            ladderpairs = null;
            modbuspairs = null;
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

        #region Differences

        private List<CompareLadderPair> ladderpairs = new List<CompareLadderPair>();
        private List<CompareModbusPair> modbuspairs = new List<CompareModbusPair>();

        /// <summary>
        /// What Compare found in the programs: a cell range in one network, or a run of networks.
        /// </summary>
        public IList<CompareLadderPair> LadderPairs { get { return ladderpairs; } }

        /// <summary>
        /// What Compare found in the function blocks, kept by each block copy in its Pairs.
        /// </summary>
        public IEnumerable<CompareTextPair> TextPairs { get { return funcblocks.SelectMany(f => f.Pairs); } }

        /// <summary>
        /// What Compare found in the Modbus tables: one field of a row, or a run of rows.
        /// </summary>
        public IList<CompareModbusPair> ModbusPairs { get { return modbuspairs; } }

        /// <summary>
        /// Pairs what differs between the project in front and this copy. Programs, function
        /// blocks and Modbus tables are matched by name; one that only one side has is left out.
        /// </summary>
        public void Compare(ProjectModel _current)
        {
            foreach (LadderDiagramModel diagram in _current.Diagrams)
            {
                CompareDiagramModel cdiagram = diagrams.FirstOrDefault(d => d.Name == diagram.Name);
                if (cdiagram != null)
                    CompareDiagram(diagram, _current.LadderXCapacity, cdiagram);
            }
            foreach (FuncBlockModel funcblock in _current.FuncBlocks)
            {
                CompareFuncBlockModel cfuncblock = funcblocks.FirstOrDefault(f => f.Name == funcblock.Name);
                if (cfuncblock != null && !funcblock.IsLibrary)
                    CompareFuncBlock(funcblock, cfuncblock);
            }
            foreach (ModbusModel table in _current.Modbus.Children)
            {
                CompareModbusModel ctable = modbus.Children.FirstOrDefault(t => t.Name == table.Name);
                if (ctable != null)
                    CompareModbus(table, ctable);
            }
        }

        /// <summary>
        /// Networks that differ, one against one, give the cells that differ in them; any other
        /// run of networks is paired whole, all columns, from the first row of its first network
        /// to the last row of its last.
        /// </summary>
        private void CompareDiagram(LadderDiagramModel diagram, int width, CompareDiagramModel cdiagram)
        {
            int cwidth = ladderxcapacity;
            int cells = Math.Max(width, cwidth);
            foreach (int[] run in Differ(
                diagram.Children.Select(n => Network(n, cells)).ToList(),
                cdiagram.Children.Select(n => Network(n, cells)).ToList()))
            {
                if (run[1] - run[0] == run[3] - run[2])
                {
                    for (int i = 0; i <= run[1] - run[0]; i++)
                    {
                        ILadderNetworkModel network = diagram.Children[run[0] + i];
                        ILadderNetworkModel cnetwork = cdiagram.Children[run[2] + i];
                        int x1 = int.MaxValue, x2 = -1, y1 = int.MaxValue, y2 = -1;
                        for (int y = 0; y < Math.Max(network.RowCount, cnetwork.RowCount); y++)
                            for (int x = 0; x < cells; x++)
                                if (Cell(network, x, y) != Cell(cnetwork, x, y))
                                {
                                    x1 = Math.Min(x1, x);
                                    x2 = Math.Max(x2, x);
                                    y1 = Math.Min(y1, y);
                                    y2 = Math.Max(y2, y);
                                }
                        ladderpairs.Add(new CompareLadderPair(cdiagram, run[2] + i, run[2] + i, x1, x2, y1, y2,
                            diagram, run[0] + i, run[0] + i, x1, x2, y1, y2));
                    }
                }
                else
                {
                    int y2 = run[1] >= run[0] ? diagram.Children[run[1]].RowCount - 1 : 0;
                    int cy2 = run[3] >= run[2] ? cdiagram.Children[run[3]].RowCount - 1 : 0;
                    ladderpairs.Add(new CompareLadderPair(cdiagram, run[2], run[3], 0, cwidth - 1, 0, cy2,
                        diagram, run[0], run[1], 0, width - 1, 0, y2));
                }
            }
        }

        /// <summary>
        /// The unit and the vertical line of a cell as text, empty for an empty cell.
        /// </summary>
        private static string Cell(ILadderNetworkModel network, int x, int y)
        {
            ILadderUnitModel unit = network.GetChild(x, y);
            string text = unit == null ? string.Empty : string.Join(" ", new[] { unit.InstName }.Concat(unit.Children.Select(v => v.Text)));
            return network.GetVLine(x, y) == null ? text : text + "|";
        }

        /// <summary>
        /// The cells of a network that hold something, with their places, as one text.
        /// </summary>
        private static string Network(ILadderNetworkModel network, int cells)
        {
            List<string> texts = new List<string>();
            for (int y = 0; y < network.RowCount; y++)
                for (int x = 0; x < cells; x++)
                {
                    string cell = Cell(network, x, y);
                    if (cell.Length > 0)
                        texts.Add(string.Format("{0},{1}:{2}", x, y, cell));
                }
            return string.Join("\n", texts);
        }

        /// <summary>
        /// The lines that differ, narrowed to the text from the first to the last character that
        /// differs. A side without text there gets an empty range (end before start) at its place.
        /// </summary>
        private static void CompareFuncBlock(FuncBlockModel funcblock, CompareFuncBlockModel cfuncblock)
        {
            // The text that the pair's Message reads: the open editor's, else the saved code.
            string code = funcblock.View != null ? funcblock.View.Code : funcblock.Code;
            string ccode = cfuncblock.Code;
            string[] lines = code.Split('\n');
            string[] clines = ccode.Split('\n');
            foreach (int[] run in Differ(lines, clines))
            {
                int start = Offset(lines, run[0]);
                int end = Offset(lines, run[1] + 1);
                int cstart = Offset(clines, run[2]);
                int cend = Offset(clines, run[3] + 1);
                while (start < end && cstart < cend && code[start] == ccode[cstart])
                {
                    start++;
                    cstart++;
                }
                while (start < end && cstart < cend && code[end - 1] == ccode[cend - 1])
                {
                    end--;
                    cend--;
                }
                cfuncblock.Pairs.Add(new CompareTextPair(funcblock, start, end - 1, cfuncblock, cstart, cend - 1));
            }
        }

        /// <summary>
        /// Where line i starts in the text the lines were split from; past the last line, the end
        /// of the text.
        /// </summary>
        private static int Offset(string[] lines, int i)
        {
            int offset = 0;
            for (int l = 0; l < i && l < lines.Length; l++)
                offset += lines[l].Length + 1;
            return i < lines.Length ? offset : offset - 1;
        }

        /// <summary>
        /// Rows that differ, one against one, give a pair for each field that differs; any other
        /// run of rows is paired whole.
        /// </summary>
        private void CompareModbus(ModbusModel table, CompareModbusModel ctable)
        {
            CompareModbusPair.DiffFlags[] flags =
            {
                CompareModbusPair.DiffFlags.SlaveID, CompareModbusPair.DiffFlags.HandleCode, CompareModbusPair.DiffFlags.SlaveRegister,
                CompareModbusPair.DiffFlags.SlaveCount, CompareModbusPair.DiffFlags.MasteRegister
            };
            foreach (int[] run in Differ(
                table.Children.Select(i => string.Join("\n", Fields(i))).ToList(),
                ctable.Children.Select(i => string.Join("\n", Fields(i))).ToList()))
            {
                if (run[1] - run[0] == run[3] - run[2])
                {
                    for (int i = 0; i <= run[1] - run[0]; i++)
                    {
                        string[] fields = Fields(table.Children[run[0] + i]);
                        string[] cfields = Fields(ctable.Children[run[2] + i]);
                        for (int f = 0; f < flags.Length; f++)
                            if (fields[f] != cfields[f])
                                modbuspairs.Add(new CompareModbusPair(table, run[0] + i, run[0] + i, ctable, run[2] + i, run[2] + i, flags[f]));
                    }
                }
                else
                    modbuspairs.Add(new CompareModbusPair(table, run[0], run[1], ctable, run[2], run[3]));
            }
        }

        /// <summary>
        /// The fields of a row in the order of DiffFlags; the row number is not compared.
        /// </summary>
        private static string[] Fields(IModbusItem item)
        {
            return new[] { item.SlaveID, item.HandleCodeIndex.ToString(), item.SlaveRegister, item.SlaveCount, item.MasteRegister };
        }

        /// <summary>
        /// The runs where a and b differ, in order, each as {first of a, last of a, first of b, last
        /// of b}; a side with nothing in the run has its last before its first, the first being
        /// where the other side's items go. What the two have in common is their longest common
        /// subsequence.
        /// </summary>
        private static List<int[]> Differ(IList<string> a, IList<string> b)
        {
            int head = 0;
            while (head < a.Count && head < b.Count && a[head] == b[head])
                head++;
            int tail = 0;
            while (tail < a.Count - head && tail < b.Count - head && a[a.Count - 1 - tail] == b[b.Count - 1 - tail])
                tail++;
            int n = a.Count - head - tail;
            int m = b.Count - head - tail;
            // common[i, j]: the length of the longest common subsequence of a from head + i and b
            // from head + j, up to the common tail.
            int[,] common = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
                for (int j = m - 1; j >= 0; j--)
                    common[i, j] = a[head + i] == b[head + j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
            List<int[]> runs = new List<int[]>();
            int ia = 0, ib = 0, sa = 0, sb = 0;
            while (ia < n || ib < m)
            {
                if (ia < n && ib < m && a[head + ia] == b[head + ib])
                {
                    if (sa < ia || sb < ib)
                        runs.Add(new[] { head + sa, head + ia - 1, head + sb, head + ib - 1 });
                    sa = ++ia;
                    sb = ++ib;
                }
                else if (ib == m || ia < n && common[ia + 1, ib] >= common[ia, ib + 1])
                    ia++;
                else
                    ib++;
            }
            if (sa < n || sb < m)
                runs.Add(new[] { head + sa, head + n - 1, head + sb, head + m - 1 });
            return runs;
        }

        #endregion
    }
}
