/*
 * Builds the root block of one instruction network. It splits the instruction list at each POP and
 * parses the span before each POP as a child block. Label instructions become separate children.
 * Errors are written onto the offending POP or instruction, and they clear the complete and valid
 * flags. Translation stacks the children vertically, and output building numbers the
 * prototype-backed instructions before collecting the children's results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows;

using SolmeLin.Core.Models;
using SolmeLin.Global;
using SolmeLin.Utility;

using PropertyResources = SolmeLin.Properties.Resources;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 指令块：梯形图网络
    /// </summary>
    public class PLCInstBlock_Network : PLCInstBlock
    {
        /// <summary>
        /// Children in instruction order: label blocks and the parsed segments that POPs close.
        /// </summary>
        private List<PLCInstBlock> children;

        #region
        public override Types Type
        {
            get { return Types.Network; }
        }

        public IList<PLCInstBlock> Children
        {
            get { return children; }
        }
        #endregion

        /// <summary>
        /// Covers every instruction. The block starts complete and valid, and each failure below
        /// clears these flags.
        /// </summary>
        public PLCInstBlock_Network(InstructionNetworkModel _parent)
            : base(_parent, 0, _parent.Insts.Count - 1)
        {
            iscomplete = true;
            isvalid = true;
            // Each POP closes one segment; its ID is used as its index in Insts.
            PLCOriginInst[] pops = Parent.Insts.Where(i => i[0].Equals("POP")).ToArray();
            PLCOriginInst _next = null;
            children = new List<PLCInstBlock>();
            int sub = 0;
            int popcnt = 0;
            while (popcnt < pops.Length)
            {
                // Label instructions before a segment each become their own child.
                while (sub < Parent.Insts.Count)
                {
                    _next = Parent.Insts[sub];
                    if (LadderUnitModel.TypeOfNames.ContainsKey(_next[0]) && LadderUnitModel.LabelTypes.Contains(LadderUnitModel.TypeOfNames[_next[0]]))
                        children.Add(new PLCInstBlock_Label(Parent, sub++));
                    else
                        break;
                }
                // An empty segment is an error; for Insts [LBL, POP], sub becomes 1 and the POP's
                // ID is 1, so the POP is flagged.
                if (sub >= pops[popcnt].ID)
                {
                    pops[popcnt].Status = PLCOriginInst.STATUS_ERROR;
                    pops[popcnt].Message = PropertyResources.InstError_POPInvalid;
                    iscomplete = false;
                    isvalid = false;
                }
                else
                {
                    // Parses from sub to the instruction before the POP; with sub 0 and a POP at
                    // 3, it parses 0 to 2.
                    PLCInstBlock _newblock = PLCInstBlock._Parse(_parent, sub, pops[popcnt].ID - 1);
                    children.Add(_newblock);
                    iscomplete &= _newblock != null && _newblock.IsComplete;
                    isvalid &= _newblock != null && _newblock.IsValid;
                    if (_newblock == null || !_newblock.IsValid)
                    {
                        pops[popcnt].Status = PLCOriginInst.STATUS_ERROR;
                        pops[popcnt].Message = PropertyResources.InstError_POPInvalid;
                    }
                }
                // Moves past the POP whatever the outcome, so later segments are still parsed.
                sub = pops[popcnt].ID + 1;
                ++popcnt;
            }
            //剩下所有的，必须是不完整的标签
            while (sub < Parent.Insts.Count)
            {
                _next = Parent.Insts[sub];
                if (LadderUnitModel.TypeOfNames.ContainsKey(_next[0]) && LadderUnitModel.LabelTypes.Contains(LadderUnitModel.TypeOfNames[_next[0]]))
                    children.Add(new PLCInstBlock_Label(Parent, sub++));
                else
                    break;
            }
            // Any leftover non-label instruction means the last instructions have no closing POP;
            // the first such instruction is flagged.
            if (sub < Parent.Insts.Count)
            {
                iscomplete = false;
                isvalid = false;
                _next.Status = PLCOriginInst.STATUS_ERROR;
                _next.Message = PropertyResources.InstError_POPMustBe;
            }
        }

        public override void Dispose()
        {
            foreach (var child in children)
                if (child != null)
                    child.Dispose();
            children = null;
            base.Dispose();
        }

        protected override void _Translate(LadderNetworkModel network, int _top, int _left)
        {
            base._Translate(network, _top, _left);
            // Always full width; children are placed top to bottom. For child heights 2 and 1,
            // they start at _top and _top + 2, and RowCount becomes 3.
            width = GlobalSetting.LadderXCapacity;
            height = 0;
            leftheight = 0;
            rightheight = 0;
            foreach (var _child in children)
            {
                _Invoke_Translate(_child, network, _top + height, _left);
                height += _child.Height;
            }
            network.RowCount = height;
        }

        public override IList<PLCOutputExpr> ToOutputExprs()
        {
            //为每个指令编号
            List<PLCOutputExpr> result = new List<PLCOutputExpr>();
            // The counter advances only for instructions with a prototype, so their IDs run 0, 1,
            // 2 and skip the others. Numbering happens before the children are visited because
            // their expressions read PrototypeID.
            int cnt = 0;
            foreach(PLCOriginInst originInst in Parent.Insts)
            {
                if (originInst.Inst == null)
                    continue;
                if (originInst.Inst.ProtoType == null)
                    continue;
                originInst.Inst.PrototypeID = cnt++;
            }
            // Results are concatenated in child order.
            foreach (PLCInstBlock node in Children)
                result.AddRange(node.ToOutputExprs());

            return result;
        }
    }
}
