using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Generate;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The compiler from a ladder network to its instruction list.
    /// The network is read as a circuit: the node on the left of cell (x, y) is joined to the node
    /// below it by a vertical line at (x-1, y), every row starts on the left rail, and a contact,
    /// a horizontal line or MEP/MEF/INV leads from the node on its left to the node on its right,
    /// while an output ends at the node on its left. The condition of a node is the AND-list of
    /// the path from the node that dominates it, a node reached several ways holding the OR of
    /// those ways. The outputs' conditions share their first terms in a tree, whose forks become
    /// MPS/MRD/MPP; each circuit of the network ends with POP, and a label wired straight to the
    /// rail (LBL, FOR, NEXT, STL, STLE) stands alone. A network of an FBD diagram is compiled from
    /// its FBD network instead.
    /// </summary>
    public partial class InstructionNetworkModel
    {
        /// <summary>
        /// Deepest MPS nesting the PLC keeps; a deeper network is IsBranchOver.
        /// </summary>
        private const int MaxBranchDepth = 8;

        /// <summary>
        /// The parallel ways into a node from the node that dominates it.
        /// </summary>
        private class Parallel
        {
            public List<List<object>> Terms = new List<List<object>>();
        }

        /// <summary>
        /// A fork of the output tree: the term reached, then its outputs and further forks in
        /// the order they stand from top to bottom.
        /// </summary>
        private class Fork
        {
            public object Term;
            public List<object> Parts = new List<object>();
        }

        private class Edge
        {
            public int From, To;
            public LadderUnitModel Unit;
        }

        private static Dictionary<KeyValuePair<LadderUnitModel.Types, PLCOriginInst.Actions>, string> mnemonics;

        /// <summary>
        /// The mnemonic of a unit used as a load (LD), in series (AND), in parallel (OR) or as an
        /// output (OUT); null where the instruction list has none.
        /// </summary>
        internal static string Mnemonic(LadderUnitModel unit, PLCOriginInst.Actions action)
        {
            if (mnemonics == null)
            {
                var table = new Dictionary<KeyValuePair<LadderUnitModel.Types, PLCOriginInst.Actions>, string>();
                foreach (PLCInstFormat format in PLCOriginInst.Formats)
                {
                    var key = new KeyValuePair<LadderUnitModel.Types, PLCOriginInst.Actions>(format.Prototype, format.Action);
                    if (!table.ContainsKey(key)) table.Add(key, format.Name);
                }
                mnemonics = table;
            }
            string name;
            mnemonics.TryGetValue(new KeyValuePair<LadderUnitModel.Types, PLCOriginInst.Actions>(unit.Type, action), out name);
            return name;
        }

        private List<PLCInstruction> code;
        private int depth;
        private int maxdepth;
        private int[] group;
        private bool[] reach;
        private List<Edge>[] into;
        private int[] idom;
        private int[] domdepth;
        private Dictionary<int, List<object>> parallels;

        /// <summary>
        /// Compiles the network again: Insts, each unit's Inst, and the fault found, if any.
        /// Expression units are compiled first, since code generation reads their trees.
        /// </summary>
        public void Update()
        {
            Clear();
            ismodified = false;
            error = ErrorType.None;
            isbranchover = false;
            if (parent == null) return;
            foreach (LadderUnitModel unit in parent.Children)
            {
                unit.Inst = null;
                (unit as EXPRModel)?.Compile();
            }
            code = new List<PLCInstruction>();
            depth = maxdepth = 0;
            try
            {
                error = Compile();
            }
            finally
            {
                for (int i = 0; i < code.Count; i++)
                    insts.Add(new PLCOriginInst(this, code[i]) { ID = i });
                code = null;
                group = null;
                reach = null;
                into = null;
                idom = domdepth = null;
                parallels = null;
            }
            foreach (PLCOriginInst origin in insts)
            {
                EXPRModel expr = origin.Inst.ProtoType as EXPRModel;
                SFCExprError fault = expr?.Errors.FirstOrDefault();
                if (fault == null) continue;
                origin.Status = PLCOriginInst.STATUS_ERROR;
                origin.Message = fault.Message;
                if (error == ErrorType.None) error = ErrorType.Special;
            }
            // A chart with a faulty step or transition stops the diagram's compilation.
            SFCLadderModel chart = parent.Parent?.SFCLadder;
            if (error == ErrorType.None && chart != null && chart.Children.Any(u => u.CheckStatus == SFCUnitModel.Status.Error))
                error = ErrorType.Special;
            isbranchover = maxdepth > MaxBranchDepth;
            parent.Parent?.Inst?.InvokeChildrenChanged();
        }

        private void Clear()
        {
            foreach (PLCOriginInst origin in insts)
                origin.Dispose();
            insts.Clear();
        }

        private ErrorType Compile()
        {
            if (parent.Parent?.LadderType == LadderTypes.FBD)
                return CompileFBD(parent.Parent.FBD);
            int width = parent.Width;
            List<LadderUnitModel> units = parent.Children.Where(u => u.X >= 0 && u.X < width).ToList();
            int rows = Math.Max(parent.RowCount, units.Select(u => u.Y + 1).DefaultIfEmpty(0).Max());
            List<Edge> edges = new List<Edge>();
            List<KeyValuePair<LadderUnitModel, int>> outputs = new List<KeyValuePair<LadderUnitModel, int>>();
            group = Enumerable.Range(0, (width + 1) * rows).ToArray();
            for (int y = 1; y < rows; y++)
                Join(Node(0, 0, rows), Node(0, y, rows));
            foreach (LadderUnitModel vline in parent.VLines)
                if (vline.X >= 0 && vline.X < width && vline.Y >= 0 && vline.Y + 1 < rows)
                    Join(Node(vline.X + 1, vline.Y, rows), Node(vline.X + 1, vline.Y + 1, rows));
            foreach (LadderUnitModel unit in units.OrderBy(u => u.Y).ThenBy(u => u.X))
            {
                switch (unit.Shape)
                {
                    case LadderUnitModel.Shapes.Output:
                    case LadderUnitModel.Shapes.OutputRect:
                    case LadderUnitModel.Shapes.OutputEllip:
                        outputs.Add(new KeyValuePair<LadderUnitModel, int>(unit, Find(Node(unit.X, unit.Y, rows))));
                        continue;
                    case LadderUnitModel.Shapes.Input:
                    case LadderUnitModel.Shapes.HLine:
                        break;
                    default:
                        if (unit.Type != LadderUnitModel.Types.MEP && unit.Type != LadderUnitModel.Types.MEF && unit.Type != LadderUnitModel.Types.INV)
                            continue;
                        break;
                }
                edges.Add(new Edge { From = Find(Node(unit.X, unit.Y, rows)), To = Find(Node(unit.X + 1, unit.Y, rows)), Unit = unit });
            }
            // The networks of an SFC diagram may stay empty: its chart is compiled apart.
            if (outputs.Count == 0)
                return edges.Count > 0 ? ErrorType.Open : parent.Parent?.SFCLadder != null ? ErrorType.None : ErrorType.Empty;

            // Which nodes the rail reaches, which reach an output, and who dominates whom; the
            // edges go one column right, so the columns are an order of the nodes.
            int rail = Find(Node(0, 0, rows));
            reach = new bool[group.Length];
            into = new List<Edge>[group.Length];
            reach[rail] = true;
            foreach (Edge edge in edges.OrderBy(e => e.Unit.X))
            {
                if (!reach[edge.From]) continue;
                reach[edge.To] = true;
                (into[edge.To] ?? (into[edge.To] = new List<Edge>())).Add(edge);
            }
            bool[] used = new bool[group.Length];
            foreach (var output in outputs)
            {
                if (!reach[output.Value]) return ErrorType.Open;
                used[output.Value] = true;
            }
            foreach (Edge edge in edges.OrderByDescending(e => e.Unit.X))
                if (used[edge.To]) used[edge.From] = true;
            if (edges.Any(e => !reach[e.From] || !used[e.To])) return ErrorType.Open;
            idom = new int[group.Length];
            domdepth = new int[group.Length];
            idom[rail] = rail;
            foreach (int node in edges.Select(e => e.To).Distinct().OrderBy(n => n / rows))
            {
                int dom = into[node][0].From;
                foreach (Edge edge in into[node])
                    dom = Meet(dom, edge.From);
                idom[node] = dom;
                domdepth[node] = domdepth[dom] + 1;
            }

            parallels = new Dictionary<int, List<object>>();
            Fork root = new Fork();
            foreach (var output in outputs)
            {
                List<object> terms = Path(rail, output.Value);
                if (terms == null) return ErrorType.Short;
                Fork fork = root;
                foreach (object term in terms)
                {
                    Fork next = fork.Parts.OfType<Fork>().FirstOrDefault(f => f.Term == term);
                    if (next == null)
                    {
                        next = new Fork { Term = term };
                        fork.Parts.Add(next);
                    }
                    fork = next;
                }
                fork.Parts.Add(output.Key);
            }
            foreach (object part in root.Parts)
            {
                LadderUnitModel label = part as LadderUnitModel;
                if (label != null)
                {
                    // Only a label goes without a condition.
                    if (!LadderUnitModel.LabelTypes.Contains(label.Type)) return ErrorType.Short;
                    Emit(Mnemonic(label, PLCOriginInst.Actions.OUT) ?? label.InstName, label);
                    continue;
                }
                Fork fork = (Fork)part;
                Load(fork.Term);
                EmitParts(fork.Parts);
                Emit("POP", null);
            }
            return code.Any(i => i.ProtoType != null && code.Count(j => j.ProtoType == i.ProtoType) > 1) ? ErrorType.HybridLink : ErrorType.None;
        }

        /// <summary>
        /// A network of an FBD diagram gives what the FBD network of its index generates; a
        /// network that has none gives nothing. A pin whose operand is in error makes it invalid.
        /// </summary>
        private ErrorType CompileFBD(FBDDiagramModel fbd)
        {
            if (parent.ID >= fbd.Children.Count) return ErrorType.None;
            FBDNetworkModel network = fbd.Children[parent.ID];
            FBDLogicalGraphError fault = network.GenInst(code);
            if (fault != null)
                return fault == FBDLogicalGraphError.Short ? ErrorType.Short : fault == FBDLogicalGraphError.Open ? ErrorType.Open : ErrorType.HybridLink;
            if (network.Children.Any(u => u.Children.Any(v => v.Error != null)))
                return ErrorType.Special;
            if (code.Count == 0)
                return network.Children.Any() ? ErrorType.Open : ErrorType.Empty;
            return ErrorType.None;
        }

        #region The circuit

        private static int Node(int x, int y, int rows)
        {
            return x * rows + y;
        }

        private int Find(int node)
        {
            while (group[node] != node)
                node = group[node] = group[group[node]];
            return node;
        }

        private void Join(int a, int b)
        {
            a = Find(a);
            b = Find(b);
            if (a != b) group[Math.Max(a, b)] = Math.Min(a, b);
        }

        /// <summary>
        /// The nearest node that dominates both.
        /// </summary>
        private int Meet(int a, int b)
        {
            while (domdepth[a] > domdepth[b]) a = idom[a];
            while (domdepth[b] > domdepth[a]) b = idom[b];
            while (a != b)
            {
                a = idom[a];
                b = idom[b];
            }
            return a;
        }

        /// <summary>
        /// The terms in series from node from to node to, which it dominates: units and Parallels.
        /// Null if a way is a bare line beside other ways (a short circuit).
        /// </summary>
        private List<object> Path(int from, int to)
        {
            if (from == to) return new List<object>();
            List<Edge> ways = into[to];
            List<object> result;
            if (ways.Count == 1)
            {
                result = Path(from, ways[0].From);
                if (result != null && ways[0].Unit.Type != LadderUnitModel.Types.HLINE)
                    result.Add(ways[0].Unit);
                return result;
            }
            result = Path(from, idom[to]);
            List<object> parallel;
            if (!parallels.TryGetValue(to, out parallel))
            {
                List<List<object>> terms = new List<List<object>>();
                foreach (Edge way in ways)
                {
                    List<object> term = Path(idom[to], way.From);
                    if (term == null) return null;
                    if (way.Unit.Type != LadderUnitModel.Types.HLINE) term.Add(way.Unit);
                    terms.Add(term);
                }
                parallel = Factor(terms);
                if (parallel == null) return null;
                parallels.Add(to, parallel);
            }
            result?.AddRange(parallel);
            return result;
        }

        /// <summary>
        /// The OR of ways as terms in series: ways that begin alike share their beginning, the
        /// others stand in a Parallel. Null if a way ends where another goes on.
        /// </summary>
        private static List<object> Factor(List<List<object>> ways)
        {
            if (ways.Count == 1) return ways[0];
            if (ways.Any(w => w.Count == 0)) return null;
            List<List<List<object>>> groups = new List<List<List<object>>>();
            foreach (List<object> way in ways)
            {
                List<List<object>> group = groups.FirstOrDefault(g => g[0][0] == way[0]);
                if (group == null) groups.Add(group = new List<List<object>>());
                group.Add(way);
            }
            if (groups.Count == 1)
            {
                List<object> rest = Factor(ways.Select(w => w.Skip(1).ToList()).ToList());
                rest?.Insert(0, ways[0][0]);
                return rest;
            }
            Parallel parallel = new Parallel();
            foreach (List<List<object>> group in groups)
            {
                List<object> term = Factor(group);
                if (term == null) return null;
                parallel.Terms.Add(term);
            }
            return new List<object> { parallel };
        }

        #endregion

        #region The instruction list

        private void Emit(string name, LadderUnitModel unit)
        {
            code.Add(NewInst(name, unit));
        }

        /// <summary>
        /// An instruction of the unit, its operands the unit's; the unit keeps it as its Inst.
        /// </summary>
        internal static PLCInstruction NewInst(string name, LadderUnitModel unit)
        {
            PLCInstruction inst = new PLCInstruction(name, unit);
            if (unit != null)
            {
                for (int i = 0; i < unit.Children.Count; i++)
                    inst[i + 1] = unit.Children[i].Text;
                unit.Inst = inst;
            }
            return inst;
        }

        /// <summary>
        /// Pushes a term: LD, or A2 and the series form for a unit that has no load form.
        /// </summary>
        private void Load(object term)
        {
            LadderUnitModel unit = term as LadderUnitModel;
            if (unit == null)
            {
                List<List<object>> terms = ((Parallel)term).Terms;
                LoadSeries(terms[0]);
                foreach (List<object> way in terms.Skip(1))
                {
                    string or = way.Count == 1 && way[0] is LadderUnitModel ? Mnemonic((LadderUnitModel)way[0], PLCOriginInst.Actions.OR) : null;
                    if (or != null)
                        Emit(or, (LadderUnitModel)way[0]);
                    else
                    {
                        LoadSeries(way);
                        Emit("ORB", null);
                    }
                }
                return;
            }
            string ld = Mnemonic(unit, PLCOriginInst.Actions.LD);
            if (ld != null)
                Emit(ld, unit);
            else
            {
                Emit("A2", null);
                Emit(Mnemonic(unit, PLCOriginInst.Actions.AND) ?? unit.InstName, unit);
            }
        }

        private void LoadSeries(List<object> terms)
        {
            Load(terms[0]);
            foreach (object term in terms.Skip(1))
                And(term);
        }

        /// <summary>
        /// Puts a term in series with the top of the stack: AND, or a pushed block and ANDB.
        /// </summary>
        private void And(object term)
        {
            LadderUnitModel unit = term as LadderUnitModel;
            string and = unit != null ? Mnemonic(unit, PLCOriginInst.Actions.AND) : null;
            if (and != null)
                Emit(and, unit);
            else
            {
                Load(term);
                Emit("ANDB", null);
            }
        }

        /// <summary>
        /// The outputs and forks after a term, top to bottom. An output leaves the top of the
        /// stack as it is; before a fork that changes it and has more parts after it, MPS keeps
        /// it, and MRD (or MPP, the last time it is needed) brings it back.
        /// </summary>
        private void EmitParts(List<object> parts)
        {
            bool kept = false;
            bool changed = false;
            for (int i = 0; i < parts.Count; i++)
            {
                if (changed)
                {
                    bool again = false;
                    for (int j = i; j < parts.Count - 1; j++)
                        again |= parts[j] is Fork;
                    Emit(again ? "MRD" : "MPP", null);
                    if (!again)
                    {
                        kept = false;
                        depth--;
                    }
                    changed = false;
                }
                LadderUnitModel output = parts[i] as LadderUnitModel;
                if (output != null)
                {
                    Emit(Mnemonic(output, PLCOriginInst.Actions.OUT) ?? output.InstName, output);
                    continue;
                }
                if (i < parts.Count - 1 && !kept)
                {
                    Emit("MPS", null);
                    kept = true;
                    maxdepth = Math.Max(maxdepth, ++depth);
                }
                Fork fork = (Fork)parts[i];
                And(fork.Term);
                EmitParts(fork.Parts);
                changed = true;
            }
        }

        #endregion
    }
}
