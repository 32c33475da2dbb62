using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// Boolean expression of an FBD wire, built while the logical graph is walked. A leaf is a pin
    /// with text (LD text) or a contact block (its own instruction); an inner node joins its Items
    /// with the operator Type (AND, OR, XOR), or applies a routed block (INV, MEP, MEF, IMME, LD)
    /// to its single item. Each merge copies what it is given, so no node is shared and Dispose
    /// may clear the whole tree.
    /// </summary>
    public class FBDLogicalExpression : IDisposable
    {
        private FBDValueModel val;
        private FBDUnitModel unit;
        private FBDUnitType type;
        private List<FBDLogicalExpression> items;

        /// <summary>
        /// Leaf of a pin with text.
        /// </summary>
        public FBDLogicalExpression(FBDValueModel _val)
        {
            val = _val;
            items = new List<FBDLogicalExpression>();
        }

        private FBDLogicalExpression(FBDUnitModel _unit, FBDUnitType _type, IEnumerable<FBDLogicalExpression> _items)
        {
            unit = _unit;
            type = _type;
            items = _items.ToList();
        }

        public void Dispose()
        {
            if (items == null)
                return;
            foreach (var item in items)
                item.Dispose();
            items = null;
            val = null;
            unit = null;
            type = null;
        }

        /// <summary>
        /// The pin of a text leaf, else null.
        /// </summary>
        public FBDValueModel Val { get { return val; } }

        /// <summary>
        /// The contact of a block leaf, or the block a node stands for.
        /// </summary>
        public FBDUnitModel Unit { get { return unit; } }

        /// <summary>
        /// The operator that joins the items; the block's type for a block leaf.
        /// </summary>
        public FBDUnitType Type { get { return type; } }

        public IList<FBDLogicalExpression> Items { get { return items ?? new List<FBDLogicalExpression>(); } }

        /// <summary>
        /// Two positions for each operand (its operator and itself), as FBDLogicalExpressionEnumerator
        /// counts them.
        /// </summary>
        public int Length
        {
            get { return items == null || items.Count == 0 ? 2 : items.Sum(i => i.Length); }
        }

        /// <summary>
        /// Number of nodes above the leftmost leaf.
        /// </summary>
        public int GetLeftDepth()
        {
            return items == null || items.Count == 0 ? 0 : 1 + items[0].GetLeftDepth();
        }

        public FBDLogicalExpression Clone()
        {
            if (items == null || items.Count == 0)
                return val != null ? new FBDLogicalExpression(val) : new FBDLogicalExpression(unit, type, new FBDLogicalExpression[0]);
            return new FBDLogicalExpression(unit, type, items.Select(i => i.Clone()));
        }

        /// <summary>
        /// Joins copies of es under op; operands that are already joined by op are flattened in.
        /// </summary>
        private static FBDLogicalExpression Join(FBDUnitType op, FBDUnitModel unit, IEnumerable<FBDLogicalExpression> es)
        {
            List<FBDLogicalExpression> list = new List<FBDLogicalExpression>();
            foreach (var e in es.Where(e => e != null))
            {
                if (e.type == op && e.Items.Count > 1 && (op == FBDUnitType.AND || op == FBDUnitType.OR))
                    list.AddRange(e.Items.Select(i => i.Clone()));
                else
                    list.Add(e.Clone());
            }
            if (list.Count == 0)
                return null;
            if (list.Count == 1 && op != FBDUnitType.XOR)
                return list[0];
            return new FBDLogicalExpression(unit, op, list);
        }

        /// <summary>
        /// Puts a block in the way of e: a contact is joined to e in series (it alone when e is
        /// null), a routed block (INV, MEP, MEF, IMME, LD) is applied to e.
        /// </summary>
        public static FBDLogicalExpression MergeUnit(FBDLogicalExpression e, FBDUnitModel unit)
        {
            if (unit?.Type?.IsRoutedBase() == true)
                return e == null ? null : new FBDLogicalExpression(unit, unit.Type, new[] { e.Clone() });
            FBDLogicalExpression leaf = new FBDLogicalExpression(unit, unit?.Type, new FBDLogicalExpression[0]);
            return e == null ? leaf : Join(FBDUnitType.AND, null, new[] { e, leaf });
        }

        /// <summary>
        /// Joins the wires that enter one block by the block's logic (AND, OR, XOR); a compare
        /// block is in series with them; any other block passes them through. The list is copied.
        /// </summary>
        public static FBDLogicalExpression MergeIn(List<FBDLogicalExpression> es, FBDUnitModel unit)
        {
            if (unit?.Type?.IsBranchInputBase() == true)
                return Join(unit.Type, unit, es);
            if (unit?.Type?.IsCompareBase() == true)
                return MergeUnit(Join(FBDUnitType.AND, null, es), unit);
            return Join(FBDUnitType.AND, null, es);
        }

        /// <summary>
        /// Joins the wires of several blocks that meet on one line. The list is copied.
        /// </summary>
        public static FBDLogicalExpression MergeOr(List<FBDLogicalExpression> es)
        {
            return Join(FBDUnitType.OR, null, es);
        }

        public override string ToString()
        {
            if (items == null || items.Count == 0)
                return val != null ? val.Text : (unit?.Core?.ToInstString() ?? string.Empty);
            if (items.Count == 1)
                return string.Format("{0}({1})", type?.Name, items[0]);
            return "(" + string.Join(" " + type?.Name + " ", items.Select(i => i.ToString())) + ")";
        }
    }
}
