/*
 * Turns a project's ladder networks into C source for simulation or for download, and turns an SFC
 * chart into instruction blocks. GatherNetworks recompiles each unmasked network of each ladder
 * diagram and stops at the first invalid one. InstToSimuCode and InstToDownCode each write their
 * own headers and macros and pass the networks to _InstToCCode: the simulation variant puts
 * function-block code inline before it, and the download variant writes each block to a separate
 * file listed in cfiles. The SFC helpers share static state: _SFCStart groups chart units by state
 * ID into sfcs and orms, widens the ro and at ranges and counts globals, and _SFCFinish emits
 * STL/SFC/STLE blocks from those groups and then clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Models;
using System.IO;
using SolmeLin.Shell.Properties;
using SolmeLin.Utility;

namespace SolmeLin.Core.Generate
{
    public abstract partial class InstHelper
    {
        private const ushort PLC_REG_X = 0x0000;
        private const ushort PLC_REG_Y = 0x2710;
        private const ushort PLC_REG_AI = 0x4E20;
        private const ushort PLC_REG_AO = 0x5020;
        private const ushort PLC_REG_M = 0x7530;
        private const ushort PLC_REG_S = 0xC350;
        private const ushort PLC_REG_D = 0x9C40;
        private const ushort PLC_REG_T = 0xED60;
        private const ushort PLC_REG_C = 0xEC60;
        private const ushort PLC_REG_TV = 0xEB60;
        private const ushort PLC_REG_CV = 0xEA60;
        private const ushort PLC_REG_K = 0x0010;
        private const ushort PLC_REG_H = 0x0011;
        private const ushort PLC_REG_V = 0xBC40;
        private const ushort PLC_REG_Z = 0xBC48;

        /// <summary>
        /// 向插入列表中添加指令
        /// </summary>
        public static void AddInst(List<PLCInstruction> insts, String text, int id=-1)
        {
            PLCInstruction inst = new PLCInstruction(text);
            // PrototypeID is left at -1 when the caller passes no id.
            inst.PrototypeID = id;
            insts.Add(inst);
        }

        private static bool isoutputting = false;
        /// <summary>
        /// Reset for each SFC output in _SFCStart, so one output adds at most one global slot for
        /// its rising edges, however many of its coils have one.
        /// </summary>
        private static bool hasrisingedge = false;
        private static int risingedgeglobalindex = 0;
        static string lastbasecond = null;

        /// <summary>
        /// Smallest range [ro_start, ro_start + ro_count) covering every ID passed to _UpdateRO; a
        /// count of 0 means the range is still empty.
        /// </summary>
        static int ro_start = 0;
        static int ro_count = 0;

        /// <summary>
        /// Same kind of range as ro_start/ro_count, kept by _UpdateAT.
        /// </summary>
        static int at_start = 0;
        static int at_count = 0;

        static int mc_count = 0;

        /// <summary>
        /// InstToDownCode appends one path per function block, so the list grows with each download
        /// generation that writes blocks.
        /// </summary>
        public static IList<string> CFiles { get { return cfiles; } }

        /// <summary>
        /// The networks of every program, as InstToSimuCode and InstToDownCode take them: the
        /// programs in the project's order, the main program first, and their networks but the
        /// masked ones, each compiled again (code generation rewrites the instructions it gets).
        /// Null when a network is invalid, which is shown through IFParent.ShowError.
        /// </summary>
        public static PLCInstNetwork[] GatherNetworks(IProjectModel project)
        {
            List<PLCInstNetwork> networks = new List<PLCInstNetwork>();
            foreach (LadderDiagramModel diagram in project.Diagrams.OfType<LadderDiagramModel>())
                foreach (LadderNetworkModel network in diagram.Children.Where(n => !n.IsMasked))
                {
                    InstructionNetworkModel inst = network.Inst;
                    // Update recompiles the network, so Invalid and Insts reflect the current
                    // ladder rather than an earlier compile.
                    inst.Update();
                    if (inst.Invalid)
                    {
                        project.IFParent.ShowError(string.Format("{0}: {1}", diagram.Name, _InvalidMessage(inst)));
                        // Networks gathered so far are dropped, and the caller gets null instead
                        // of a partial array.
                        return null;
                    }
                    networks.Add(new PLCInstNetwork(diagram.Name, diagram, network, inst.Insts.Select(o => o.Inst)));
                }
            return networks.ToArray();
        }

        /// <summary>
        /// The fault of an invalid network, in the words of the instruction list, with the message
        /// of a faulty expression or chart unit where there is one.
        /// </summary>
        private static string _InvalidMessage(InstructionNetworkModel network)
        {
            // Messages from the network's own instructions come before those of error-status units
            // in the diagram's SFC ladder, and the first non-empty one wins; without an SFC ladder
            // only the instructions are searched.
            string fault = network.Insts.Select(o => o.Message)
                .Concat(network.Parent.Parent.SFCLadder?.Children.Where(u => u.CheckStatus == SFCUnitModel.Status.Error).Select(u => u.Message) ?? new string[0])
                .FirstOrDefault(m => !string.IsNullOrEmpty(m));
            // The structural checks have a fixed priority: a network both open and short is
            // reported as open. The empty message is used only when no instruction exists and no
            // message was found, and anything else is unknown.
            string format = network.IsOpenCircuit ? Resources.Message_OpenError
                : network.IsShortCircuit ? Resources.Message_ShortError
                : network.IsFusionCircuit ? Resources.Message_FusionError
                : network.IsBranchOver ? Resources.Message_BranchOverError
                : fault == null && network.Insts.Count == 0 ? Resources.Message_EmptyError
                : Resources.Message_UnknownError;
            // The network ID fills the format's placeholder, and any fault text follows after a
            // single space.
            return string.Format(format, network.ID) + (fault == null ? "" : " " + fault);
        }

        /// <summary>
        /// 将指令转化为C代码
        /// </summary>
        public static void InstToSimuCode(StreamWriter sw, IProjectModel project, PLCInstNetwork[] networks)
        {
            sw.Write("#include <stdint.h>\r\n");
            sw.Write("#include <stdlib.h>\r\n");
            sw.Write("#include <stdio.h>\r\n");
            sw.Write("#include <math.h>\r\n");
            sw.Write("#include \"simulib.h\"\r\n");
            sw.Write("#include \"simuf.h\"\r\n");
            sw.Write("#include \"simuc.h\"\r\n\r\n");
            // Simulation code gets plain pass-through branch hints, while download code uses the
            // GCC __builtin_expect forms.
            sw.Write("#define likely(x) (x)\r\n");
            sw.Write("#define unlikely(x) (x)\r\n");
            // The generated simulation code refers to a FILE* f defined in another C unit.
            sw.Write("extern FILE* f;\n");
            // The code of the function blocks comes first, where the CALLMs of the ladder find it.
            foreach (FuncBlockModel block in project.FuncBlocks.OfType<FuncBlockModel>())
                sw.Write("{0}\n", block.Code);
            // true selects the simulation form of the generated code.
            _InstToCCode(sw, project, networks, true);
        }

        public static void InstToDownCode(StreamWriter sw, IProjectModel project, PLCInstNetwork[] networks)
        {
            sw.Write("#include <stdint.h>\r\n");
            sw.Write("#include <stdlib.h>\r\n");
            sw.Write("#include <math.h>\r\n");
            sw.Write("#include \"downlib.h\"\n");
            sw.Write("#include \"downf.h\"\r\n");
            sw.Write("#include \"downc.h\"\n");
            sw.Write("#define likely(x) __builtin_expect(!!(x),1)\r\n");
            sw.Write("#define unlikely(x) __builtin_expect(!!(x),0)\r\n");
            // false selects the download form. Function blocks are written to separate files after
            // the main code rather than inline.
            _InstToCCode(sw, project, networks, false);
            // Each function block goes into a file of its own in downg, beside those of the routines.
            foreach (FuncBlockModel block in project.FuncBlocks.OfType<FuncBlockModel>())
            {
                // Files are numbered by the current length of cfiles. For example, with 3 paths
                // already listed, the next block goes to downg\downc_fb3.c under AppRootPath.
                string cfile_name = string.Format("{0}\\downg\\downc_fb{1}.c", FileHelper.AppRootPath, cfiles.Count());
                cfiles.Add(cfile_name);
                // Each block file repeats the includes so that it compiles on its own; an existing
                // file with the same name is overwritten.
                File.WriteAllText(cfile_name, "#include <stdint.h>\n#include <stdlib.h>\n#include <math.h>\n#include \"downlib.h\"\n#include \"downf.h\"\n#include \"downc.h\"\n" + block.Code);
            }
        }

        /// <summary>
        /// The heads of the functions of the project's function blocks, each as a declaration.
        /// </summary>
        private static string _FuncDecls(IProjectModel project)
        {
            // IndexEnd is inclusive, hence the +1. A header spanning IndexStart 10 to IndexEnd 24
            // yields 15 characters, and appending ";" turns that header into a prototype.
            return string.Concat(project.FuncBlocks.OfType<FuncBlockModel>().SelectMany(b => b.Root.Childrens.OfType<FuncBlock_FuncHeader>()
                .Select(h => b.Code.Substring(h.IndexStart, h.IndexEnd - h.IndexStart + 1) + ";\n")));
        }

        /// <summary>
        /// Files a transition or branch under the state directly above it. Units of other types, or
        /// whose Up is not a state, are ignored. A state's list is created the first time that
        /// state appears.
        /// </summary>
        private static void _SFCTranAdd(SFCUnitModel unit)
        {
            SFCUnitModel up = null;
            if (unit is SFCTransformModel)
            {
                up = ((SFCTransformModel)unit).Up;
            }
            else if (unit is SFCBranchModel)
            {
                up = ((SFCBranchModel)unit).Up;
            }

            if (up is SFCStateModel)
            {
                SFCStateModel state = (SFCStateModel)up;
                if (!sfcs.ContainsKey(state.SID))
                {
                    sfcs.Add(state.SID, new List<SFCUnitModel>());
                }
                sfcs[state.SID].Add(unit);
            }
        }
        private static void _SFCMergeAdd(SFCOrMergeModel orm)
        {
            // The first child whose Up is a state decides the key the merge is filed under; a
            // merge with no such child is not recorded.
            var andm = orm.Children.FirstOrDefault((child) => child.Up is SFCStateModel);
            if(andm != null)
            {
                SFCStateModel state = andm.Up;
                if (!orms.ContainsKey(state.SID))
                {
                    orms.Add(state.SID, new List<SFCOrMergeModel>());
                }
                orms[state.SID].Add(orm);
            }
        }
        /// <summary>
        /// Widens the RO range just enough to include sid. Starting empty, sid 5 gives start 5 and
        /// count 1; then sid 3 gives count 1+5-3=3, covering 3..5; then sid 8 gives count 8-3+1=6,
        /// covering 3..8; an ID already inside leaves the range unchanged.
        /// </summary>
        private static void _UpdateRO(int sid)
        {
            if (ro_count == 0)
            {
                ro_start = sid;
                ro_count = 1;
            }
            else
            {
                if (sid < ro_start)
                {
                    ro_count = ro_count + ro_start - sid;
                    ro_start = sid;
                }
                else
                {
                    if (sid >= ro_start + ro_count)
                    {
                        ro_count = sid - ro_start + 1;
                    }
                }
            }
        }
        /// <summary>
        /// Same widening as _UpdateRO, applied to the AT range.
        /// </summary>
        private static void _UpdateAT(int sid)
        {
            if (at_count == 0)
            {
                at_start = sid;
                at_count = 1;
            }
            else
            {
                if (sid < at_start)
                {
                    at_count = at_count + at_start - sid;
                    at_start = sid;
                }
                else
                {
                    if (sid >= at_start + at_count)
                    {
                        at_count = sid - at_start + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the STL block whose first argument's offset is sid, and scans it up to its STLE.
        /// Each SET on an S operand covers the IDs from its offset up to, but not including, offset
        /// plus the count parsed from its second argument; so SET S20 with count 3 covers 20, 21
        /// and 22. Each ID not yet in sidvisits is recorded there and queued once.
        /// </summary>
        private static void _SearchSID(int sid, List<PLCInstruction> insts)
        {
            int i = 0, j = 0, endi = insts.Count();
            for (; i < endi;)
            {
                LadderUnitModel unit = insts[i]?.ProtoType;
                if (unit?.Type == LadderUnitModel.Types.STL && unit.Children[0].Offset == sid)
                {
                    for (j = i; j < endi; ++j)
                    {
                        LadderUnitModel curunit = insts[j]?.ProtoType;
                        if (curunit?.Type == LadderUnitModel.Types.STLE)
                        {
                            break;
                        }
                        if (curunit?.Type == LadderUnitModel.Types.SET && curunit.Children[0].Base == ValueModel.Bases.S)
                        {
                            int index = curunit.Children[0].Offset;
                            // The count is parsed from the text of the stored value, so a value
                            // that is not an integer makes int.Parse throw.
                            int num = int.Parse(curunit.Children[1].Store.Value.ToString());
                            for (int n = index; n < index + num; ++n)
                            {
                                if (!sidvisits.Contains(n))
                                {
                                    sidvisits.Add(n);
                                    sidqueue.Enqueue(n);
                                }
                            }
                        }
                    }
                }
                // After a matching block, j is at its STLE (or at the end), so scanning resumes
                // just past the block. Otherwise j still equals i, and the scan moves on by one
                // instruction.
                i = j + 1;
                j = i;
                endi = insts.Count();
            }
        }

        private static void _SearchRO(int sid, List<PLCInstruction> insts)
        {
            // IDs 1 and 2 never widen the range; they only start the search for the states they
            // set.
            if (sid > 2)
            {
                _UpdateRO(sid);
            }
            _SearchSID(sid, insts);
        }

        private static void _SearchAT(int sid, List<PLCInstruction> insts)
        {
            // As in _SearchRO, IDs 1 and 2 only start the search and are kept out of the AT range.
            if (sid > 2)
            {
                _UpdateAT(sid);
            }
            _SearchSID(sid, insts);
        }

        private static void _SFCStart(bool simumode)
        {
            // f1 and f2 record whether the chart's first row holds state 1 or state 2. Later IDs
            // above 2 widen the RO range only when f1 is set, and the AT range only when f2 is
            // set.
            bool f1 = false, f2 = false;
            for (int j = 0; j < sfcladder.Width; ++j)
            {
                SFCUnitModel unit1 = sfcladder.GetChild(j, 0);
                if (unit1 is SFCStateModel)
                {
                    SFCStateModel state = (SFCStateModel)unit1;
                    f1 |= state.SID == 1;
                    f2 |= state.SID == 2;
                }
            }


            // States and jumps are grouped under their own ID, transitions and branches under the
            // state above them, and merge branches in orms. Every expression tree met along the
            // way adds its global count to globalTotal.
            foreach (SFCUnitModel unit in sfcladder.Children)
            {
                switch (unit.Type)
                {
                    case SFCUnitModel.Types.State:
                        SFCStateModel state = (SFCStateModel)unit;

                        if (!sfcs.ContainsKey(state.SID))
                        {
                            sfcs.Add(state.SID, new List<SFCUnitModel>());
                        }
                        sfcs[state.SID].Add(state);

                        if (state.SID > 2 & f1)
                        {
                            _UpdateRO(state.SID);
                        }
                        if (state.SID > 2 & f2)
                        {
                            _UpdateAT(state.SID);
                        }
                        break;
                    case SFCUnitModel.Types.Jump:
                        SFCJumpModel jump = (SFCJumpModel)unit;

                        if (!sfcs.ContainsKey(jump.JID))
                        {
                            sfcs.Add(jump.JID, new List<SFCUnitModel>());
                        }
                        sfcs[jump.JID].Add(jump);

                        if (jump.JID > 2 & f1)
                        {
                            _UpdateRO(jump.JID);
                        }
                        if (jump.JID > 2 & f2)
                        {
                            _UpdateAT(jump.JID);
                        }
                        break;
                    case SFCUnitModel.Types.Transform:
                        SFCTransformModel trans = (SFCTransformModel)unit;
                        _SFCTranAdd(unit);
                        // A transition's condition counts toward the globals in the same way as an
                        // output condition.
                        globalTotal += trans.Expr.Tree.GetGlobalTotal();
                        break;
                    case SFCUnitModel.Types.Branch:
                        SFCBranchModel branch = (SFCBranchModel)unit;
                        _SFCTranAdd(unit);
                        foreach (SFCOrBranchModel orb in branch.Children)
                        {
                            globalTotal += orb.Expr.Tree.GetGlobalTotal();
                        }
                        break;
                    case SFCUnitModel.Types.Merge:
                        foreach (SFCOrMergeModel orm in ((SFCMergeModel)unit).Children)
                        {
                            _SFCMergeAdd(orm);
                            globalTotal += orm.Expr.Tree.GetGlobalTotal();
                        }
                        break;
                }
                foreach (SFCUnitOutput output in unit.Outputs)
                {
                    // A condition counts only when it has both a parsed tree and non-empty text.
                    if (output.Condition?.Tree != null)
                    {
                        if (output.Condition.Text.Length > 0)
                        {
                            globalTotal += output.Condition.Tree.GetGlobalTotal();
                        }
                    }
                    isoutputting = false;
                    hasrisingedge = false;
                    foreach (var co in output.Outputs)
                    {
                        if (co.Unit?.IsRisingEdge == true && !hasrisingedge)
                        {
                            hasrisingedge = true;
                            globalTotal++;
                        }
                        // Args[0] is the instruction name, and it sets how many slots each coil
                        // reserves. Counters, edge and pulse instructions take one global each.
                        // TON, TOF, TONR and ANS take four, but only in simulation mode. TTMR
                        // takes one 16-bit slot. STMR takes one, and ATCH, DTCH, EI and DI take
                        // one in simulation mode only.
                        switch (co.Args[0])
                        {
                            case "CTU":
                            case "CTD":
                            case "CTUD":
                            case "MEP":
                            case "MEF":
                            case "ALTP":
                            case "PLS":
                            case "PLF":
                                globalTotal++;
                                break;
                            case "TON":
                            case "TOF":
                            case "TONR":
                            case "ANS":
                                if (simumode)
                                {
                                    globalTotal += 4;
                                }
                                break;
                            case "TTMR":
                                global16Total++;
                                break;
                            case "STMR":
                                globalTotal++;
                                break;
                            case "ATCH":
                            case "DTCH":
                            case "EI":
                            case "DI":
                                if (simumode)
                                {
                                    globalTotal++;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Emits one block per key of sfcs, as STL SBit[id] id, then an SFC X Y line per unit, then
        /// STLE. For example, state 5 with a transition below it yields STL SBit[5] 5 and two SFC
        /// lines. Each line carries the chart's diagram.
        /// </summary>
        private static void _SFCFinish(List<PLCInstruction> insts)
        {
            foreach (var pair in sfcs)
            {
                int id = pair.Key;
                var units = pair.Value;
                insts.Add(new PLCInstruction(string.Format("STL SBit[{0}] {0}", id)));
                foreach (var unit in units)
                {
                    insts.Add(new PLCInstruction(string.Format("SFC {0} {1}", unit.X, unit.Y)) { Diagram = sfcladder?.Parent });
                }
                if (orms.ContainsKey(id))
                {
                    foreach (var orm in orms[id])
                    {
                        var andm = orm.Parent;
                        // Merge positions use the branch's XStart and the row of the parent merge.
                        insts.Add(new PLCInstruction(string.Format("SFC {0} {1}", orm.XStart, andm.Y)) { Diagram = sfcladder?.Parent });
                    }
                    // Removing the key here keeps the second loop from emitting these merges
                    // again.
                    orms.Remove(id);
                }
                insts.Add(new PLCInstruction("STLE"));
            }

            // Merges whose state has no entry in sfcs still get a block of their own.
            foreach(var pair in orms)
            {
                int id = pair.Key;
                var units = pair.Value;
                insts.Add(new PLCInstruction(string.Format("STL SBit[{0}] {0}", id)));
                foreach(var unit in units)
                {
                    var andm = unit.Parent;
                    insts.Add(new PLCInstruction(string.Format("SFC {0} {1}", unit.XStart, andm.Y)) { Diagram = sfcladder?.Parent });
                }
                insts.Add(new PLCInstruction("STLE"));
            }
            // The groups and the chart are cleared so the next chart starts empty, while the RO
            // and AT ranges and the global totals are left as they are.
            sfcs.Clear();
            orms.Clear();
            sfcladder = null;
        }
    }
}
