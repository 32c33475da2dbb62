using System.Collections.Generic;
using SolmeLin.Core.Models;

using PropertyResources = SolmeLin.Properties.Resources;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// The parser of one circuit (the instructions before a POP).
    /// </summary>
    public abstract partial class PLCInstBlock
    {
        /// <summary>
        /// The block of instructions start to end, or null if they do not leave exactly one
        /// result on the stack (a load not joined, ANDB/ORB or AND/OR with nothing to join, MPS
        /// without MPP, MRD/MPP without MPS, an unknown mnemonic).
        /// </summary>
        public static PLCInstBlock _Parse(InstructionNetworkModel parent, int start, int end)
        {
            int i = start;
            PLCInstBlock block = _ParseSequence(parent, ref i, end, false, false);
            return i > end ? block : null;
        }

        /// <summary>
        /// Parses from i while the instructions follow one another: to end, or in a branch (nested)
        /// to the MRD or MPP that ends it. The result (chain) starts from the rail, or after a fork
        /// (incoming) from the result there (null until something is put after it); loads not joined
        /// stand on a stack above it. On a fault i is left at or before end.
        /// </summary>
        private static PLCInstBlock _ParseSequence(InstructionNetworkModel parent, ref int i, int end, bool nested, bool incoming)
        {
            PLCInstBlock chain = null;
            List<PLCInstBlock> stack = new List<PLCInstBlock>();
            int fault = i;
            while (i <= end)
            {
                PLCInstFormat format;
                if (!PLCOriginInst.FormatOfNames.TryGetValue(parent.Insts[i][0], out format)) break;
                PLCInstBlock top = stack.Count > 0 ? stack[stack.Count - 1] : null;
                // AND, OR, ANDB and ORB join the top load, or the chain when no load stands.
                bool onchain = incoming || chain != null;
                switch (format.Action)
                {
                    case PLCOriginInst.Actions.LD:
                        stack.Add(new PLCInstBlock_And_Right(parent, null, i++));
                        continue;
                    case PLCOriginInst.Actions.AND:
                        if (top != null)
                            stack[stack.Count - 1] = new PLCInstBlock_And(parent, top, i++);
                        else if (onchain)
                            chain = chain == null ? (PLCInstBlock)new PLCInstBlock_And_Right(parent, null, i++) : new PLCInstBlock_And(parent, chain, i++);
                        else break;
                        continue;
                    case PLCOriginInst.Actions.OR:
                        if (top != null)
                            stack[stack.Count - 1] = new PLCInstBlock_Or(parent, top, i++);
                        else if (onchain)
                        {
                            chain = chain == null ? (PLCInstBlock)new PLCInstBlock_Or_Right(parent, null, i) : new PLCInstBlock_Or(parent, chain, i);
                            _OrOnChain(chain, i++);
                        }
                        else break;
                        continue;
                    case PLCOriginInst.Actions.ANDB:
                    case PLCOriginInst.Actions.ORB:
                        bool and = format.Action == PLCOriginInst.Actions.ANDB;
                        if (stack.Count >= 2)
                        {
                            PLCInstBlock left = stack[stack.Count - 2];
                            stack.RemoveRange(stack.Count - 2, 2);
                            stack.Add(and ? (PLCInstBlock)new PLCInstBlock_AndBack(parent, left, top, i++) : new PLCInstBlock_OrBack(parent, left, top, i++));
                        }
                        else if (top != null && onchain)
                        {
                            stack.Clear();
                            if (and)
                                chain = new PLCInstBlock_AndBack(parent, chain, top, i);
                            else if (chain == null)
                                chain = new PLCInstBlock_OrBack_Right(parent, top);
                            else
                                chain = _OrOnChain(new PLCInstBlock_OrBack(parent, chain, top, i), i);
                            i++;
                        }
                        else break;
                        continue;
                    case PLCOriginInst.Actions.OUT:
                    case PLCOriginInst.Actions.MPS:
                        // Outputs and forks take the one result: the load from the rail, or the chain.
                        if (!incoming && chain == null && stack.Count == 1)
                        {
                            chain = top;
                            stack.Clear();
                        }
                        if (stack.Count > 0 || (chain == null && !incoming)) break;
                        if (format.Action == PLCOriginInst.Actions.OUT)
                        {
                            int first = i;
                            while (i <= end && PLCOriginInst.FormatOfNames.TryGetValue(parent.Insts[i][0], out format) && format.Action == PLCOriginInst.Actions.OUT) i++;
                            chain = new PLCInstBlock_Output(parent, chain, first, i - 1);
                            continue;
                        }
                        List<PLCInstBlock> branches = new List<PLCInstBlock>();
                        int mps = i++;
                        while (true)
                        {
                            PLCInstBlock branch = _ParseSequence(parent, ref i, end, true, true);
                            if (branch == null || i > end) return null;
                            branches.Add(branch);
                            string name = parent.Insts[i++][0];
                            if (name == "MRD") continue;
                            if (name != "MPP") return null;
                            branch = _ParseSequence(parent, ref i, end, nested, true);
                            if (branch == null) return null;
                            branches.Add(branch);
                            return new PLCInstBlock_Branch(parent, chain, branches, mps, i - 1);
                        }
                    case PLCOriginInst.Actions.MRD:
                    case PLCOriginInst.Actions.MPP:
                        if (nested && stack.Count == 0) return chain;
                        break;
                }
                // A fault: i stays before end.
                i = fault;
                return null;
            }
            if (i <= end)
            {
                i = fault;
                return null;
            }
            if (stack.Count == 1 && chain == null && !incoming) return stack[0];
            if (stack.Count > 0) i = fault;
            return chain;
        }

        /// <summary>
        /// A block in parallel with results after outputs or a fork cannot be drawn: the OR is
        /// marked an error.
        /// </summary>
        private static PLCInstBlock _OrOnChain(PLCInstBlock block, int id)
        {
            block.isvalid = false;
            PLCOriginInst inst = block.Parent.Insts[id];
            inst.Status = PLCOriginInst.STATUS_ERROR;
            inst.Message = PropertyResources.InstError_ORBRight;
            return block;
        }
    }
}
