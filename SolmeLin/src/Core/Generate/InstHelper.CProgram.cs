/*
 * Translates a project's compiled PLC instruction networks into C source for the ladder runtime,
 * in either simulation mode or download mode. _InstToCCode first tags each instruction with its
 * network and diagram, then flattens all networks into one list. While flattening, it adds SFC
 * markers and FUNC separators. Several prepasses over that list size the shared edge-memory array
 * and collect counter, interrupt-handler and high-speed-counter entries. It then writes the global
 * declarations and an init function, then RunLadder and one C function per subroutine. Interrupt
 * handlers come last. The static fields of the partial class (sfcs, orms, stlused, ctds, atchs,
 * hscss, globalTotal and others) carry state between these passes and the helper methods, so the
 * passes must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SolmeLin.Device;
using SolmeLin.Core.Models;
using SolmeLin.Utility;
using SolmeLin.Core;

/*
 * PLC指令翻译辅助类
 */

namespace SolmeLin.Core.Generate
{
    public abstract partial class InstHelper
    {
        private static void _InstToCCode(StreamWriter sw, IProjectModel project, PLCInstNetwork[] networks, bool simumode = false)
        {
            // Only the RTC BCD flag and the watchdog settings of these parameters are read below.
            IOtherParams otherParams = project.Params.Other;
            bool isRT1061 = App.IFParent.Project.IsRT1061;
            List<PLCInstruction> allinsts = new List<PLCInstruction>();
            PLCInstNetwork lastSFCNetwork = null;
            PLCInstNetwork net = null;
            diagram = null;
            // Every instruction is stamped with its network and diagram before _ToCArgs runs, so
            // argument conversion and the later passes can use that context.
            for (var i = 0; i < networks.Length; i++)
            {
                net = networks[i];
                foreach (var inst in net.Insts)
                {
                    inst.Network = net.Network;
                    inst.Diagram = net.Diagram;
                    _ToCArgs(inst);
                }
            }

            // Shared SFC, counter and range state is reset here because the fields are static and
            // keep values from the previous call.
            sfcs.Clear();
            orms.Clear();
            sfcladder = null;
            lastSFCNetwork = null;
            globalTotal = 0;
            global16Total = 0;
            ro_start = 0;
            ro_count = 0;
            at_start = 0;
            at_count = 0;
            for (var i = 0; i < networks.Length; i++)
            {
                net = networks[i];
                // A change of SFC ladder between consecutive networks closes the previous SFC
                // block before the next one opens. A ladder of null ends SFC mode, and _SFCFinish
                // is still called for the ladder it leaves.
                if (sfcladder != net?.Diagram?.SFCLadder)
                {
                    if (sfcladder != null)
                    {
                        _SFCFinish(allinsts);
                    }
                    sfcladder = net.Diagram.SFCLadder;
                    if (sfcladder != null)
                    {
                        _SFCStart(simumode);
                    }
                }
                // A FUNC pseudo-instruction is added whenever a network's name differs from the
                // previous network's name. The main program therefore runs until the first name
                // change, and each later name starts a new C function. The first network never
                // gets one, because lastSFCNetwork is still null.
                if (lastSFCNetwork != null && !lastSFCNetwork.Name.Equals(net.Name))
                {
                    allinsts.Add(new PLCInstruction("FUNC " + net.Name)
                    {
                        Network = net.Network,
                        Diagram = net.Diagram,
                    });
                }
                string ins;
                int val;
                foreach (var inst in net.Insts)
                {
                    allinsts.Add(inst);
                    ins = inst[0];
                    // STLE adds nothing beyond the list entry. Other non-STL instructions skip the
                    // marker checks through the else branch below, so val is only read after an
                    // STL has set it.
                    if (ins == "STLE")
                        continue;
                    if (ins == "STL")
                    {
                        // The state number comes from the operand text after its first character.
                        // For example, an operand "S20" gives 20, which keys the pending SFC
                        // markers.
                        val = int.Parse(inst.Origin[1].Substring(1));
                        if (sfcs.ContainsKey(val))
                        {
                            var list = sfcs[val];
                            // The entry is removed after use, so a state that appears in several
                            // STL instructions gets its SFC markers only once.
                            sfcs.Remove(val);
                            foreach (var n in list)
                            {
                                allinsts.Add(new PLCInstruction($"SFC {n.X} {n.Y}")
                                {
                                    Diagram = sfcladder?.Parent,
                                });
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                    // Pending marker entries in orms, keyed by the same state number, are emitted
                    // at the parent's Y position. Like the sfcs entries, each is consumed once.
                    if (orms.ContainsKey(val))
                    {
                        var list = orms[val];
                        orms.Remove(val);
                        foreach (var n in list)
                        {
                            var parent = n.Parent;
                            allinsts.Add(new PLCInstruction($"SFC {n.XStart} {parent.Y}")
                            {
                                Diagram = sfcladder?.Parent,
                            });
                        }
                    }
                }
                lastSFCNetwork = net;
            }
            // The last SFC ladder is closed here, because the loop only closes a ladder when the
            // next network differs.
            if (sfcladder != null)
            {
                _SFCFinish(allinsts);
            }
            // Two breadth-first searches run over the instruction list, starting from IDs 1 and 2,
            // with sidvisits as the visited set. Each search's visited set is cleared and
            // reseeded, so the two walks are independent. IST_ClearState later reads
            // ro_start/ro_count and at_start/at_count, which this method only zeroes above.
            sidvisits.Clear();
            sidvisits.Add(1);
            sidqueue.Enqueue(1);
            while (sidqueue.Count() > 0)
                _SearchRO(sidqueue.Dequeue(), allinsts);
            sidvisits.Clear();
            sidvisits.Add(2);
            sidqueue.Enqueue(2);
            while (sidqueue.Count() > 0)
                _SearchAT(sidqueue.Dequeue(), allinsts);
            ctds.Clear();
            // The first CTD for each counter offset is kept, and later CTDs on the same counter
            // are ignored. Each kept counter becomes a _ctd_N global that stores its preset.
            foreach (var inst in allinsts)
                if (inst[0].Equals("CTD"))
                {
                    var offset = inst.ProtoType.Children[0];
                    if (!ctds.ContainsKey(offset.Offset))
                    {
                        ctds.Add(offset.Offset, inst);
                    }
                }
            atchs.Clear();
            foreach (var inst in allinsts)
                if (inst.ProtoType is ATCHModel)
                {
                    // The handler number is the position in atchs. For example, two ATCH calls to
                    // a routine named "Isr" become Isr_atch0 and Isr_atch1.
                    var atch = inst.ProtoType as ATCHModel;
                    // Each ATCH gets a handler of its own, which calls the routine with its
                    // registers; the operand is replaced with the handler's C name, so later code
                    // calls the handler function by name.
                    atch.CName = string.Format("{0}_atch{1}", atch.Called?.Name, atchs.Count);
                    atchs.Add(atch);
                    inst[1] = atch.CName;
                }
            hscss.Clear();
            foreach (var inst in allinsts)
            {
                if (inst.ProtoType is HSCSModel)
                {
                    var hscs = inst.ProtoType as HSCSModel;
                    foreach (var item in hscs.Items)
                    {
                        // Items with no called routine get no handler. Numbering uses hscss.Count,
                        // so indices run on across all HSCS instructions.
                        if (item.Called == null) continue;
                        item.CName = string.Format("{0}_hscs{1}", item.Called.Name, hscss.Count);
                        hscss.Add(item);
                    }
                }
            }
            // Stack, MC and global counters are reset for the sizing pass and the code generation
            // that follow.
            stackTop = 0;
            mstackTop = 0;
            forTop = 0;
            mc_count = 0;
            globalCount = 0;
            global16Count = 0;
            hasist = false;
            hastecam = false;
            debugindex = 0;
            int constIndex = 0;
            var ldin = new Stack<PLCInstruction>();
            //计算STL指令编号的种类次数
            for (int i = 0; i < stlused.Length; ++i)
                stlused[i] = false;
            isoutputting = false;
            hasrisingedge = false;
            foreach (var inst in allinsts)
            {
                // A run of consecutive Output or OutputRect instructions shares one edge slot,
                // added at the first rising-edge output in the run. Any other shape ends the run.
                // For example, OUT-rising, OUT-rising, LD adds one slot, not two.
                if (inst?.ProtoType?.Shape == LadderUnitModel.Shapes.Output
                    || inst?.ProtoType?.Shape == LadderUnitModel.Shapes.OutputRect)
                {
                    isoutputting = true;
                    if (inst.ProtoType.IsRisingEdge && !hasrisingedge)
                    {
                        globalTotal++;
                        hasrisingedge = true;
                    }
                }
                else
                {
                    isoutputting = false;
                    hasrisingedge = false;
                }
                // LD-type instructions open a block, and ANDB/ORB/XORB/POP record their combining
                // operation on the most recently opened block. A combining instruction with no
                // open LD would make Pop throw InvalidOperationException.
                if (inst[0].Length > 1 && inst[0].Substring(0, 2) == "LD")
                    ldin.Push(inst);
                if (inst[0].Equals("ANDB") || inst[0].Equals("ORB") || inst[0].Equals("XORB") || inst[0].Equals("POP"))
                    ldin.Pop().StackCalc = inst[0];
                var prt = inst.ProtoType;
                // GlobalAddr is the slot count before this instruction's own allocation in the
                // switch, so the instruction owns that index. For example, with globalTotal at 3,
                // an LDP gets GlobalAddr 3 and globalTotal becomes 4. A rising-edge output slot is
                // counted above, before the address is taken.
                inst.GlobalAddr = globalTotal;
                switch (inst[0])
                {
                    case "LDP":
                    case "LDF":
                    case "LDPB":
                    case "LDFB":
                    case "ANDP":
                    case "ANDF":
                    case "ANDPB":
                    case "ANDFB":
                    case "ORP":
                    case "ORF":
                    case "ORPB":
                    case "ORFB":
                    case "ALTP":
                    case "CTU":
                    case "CTD":
                    case "CTUD":
                    case "MEP":
                    case "MEF":
                    case "LDMEP":
                    case "LDMEF":
                    case "ORMEP":
                    case "ORMEF":
                    case "PLS":
                    case "PLF":
                    case "WUE":
                    case "WDE":
                        // Each edge-detecting, counting or pulse instruction reserves one bit of
                        // edge memory in _global.
                        ++globalTotal;
                        TempDebugger.WriteLine(string.Format("{0} {1}", globalTotal, prt));
                        break;

                    case "TON":
                    case "TOF":
                    case "TONR":
                    case "ANS":
                        // Timers and ANS reserve four _global bytes only in simulation mode.
                        // ClearEdge later passes the address of those bytes to _ton.
                        if (!simumode) break;
                        globalTotal += 4;
                        break;

                    case "TTMR":
                        // TTMR uses the separate 16-bit array _global16 instead of _global.
                        global16Total++;
                        break;
                    case "STMR":
                        ++globalTotal;
                        TempDebugger.WriteLine(string.Format("{0} {1}", globalTotal, prt));
                        break;

                    case "ATCH":
                    case "DTCH":
                    case "EI":
                    case "DI":
                        if (!simumode) break;
                        ++globalTotal;
                        break;
                    case "STL":
                        int stlnum = 0;
                        ++globalTotal;
                        TempDebugger.WriteLine(string.Format("{0} {1}", globalTotal, prt));
                        // The STL group is state number >> 5. For example, state 45 is in group 1.
                        // The group is marked from a numeric third operand and again from the
                        // first child's offset.
                        if (int.TryParse(inst[2], out stlnum))
                            stlused[stlnum >> 5] = true;
                        if (inst?.ProtoType == null)
                            break;
                        stlnum = inst.ProtoType.Children[0].Offset;
                        stlused[stlnum >> 5] = true;
                        break;
                    case "IST":
                        hasist = true;
                        break;

                    case "TECAM":
                        hastecam = true;
                        break;

                    case "MC":
                        ++globalTotal;
                        TempDebugger.WriteLine(string.Format("{0} {1}", globalTotal, prt));
                        break;
                    default:
                        break;
                }
                if (prt != null)
                {
                    if (prt is EXPRModel)
                    {
                        var expr = prt as EXPRModel;
                        // Expression instructions add however many slots their expression tree
                        // reports.
                        globalTotal += expr.Expr.Tree.GetGlobalTotal();
                    }
                    for (var i = 0; i < prt.Children.Count; i++)
                    {
                        var offset = prt.Children[i];
                        // Each constant time operand is written straight to the output as an
                        // initialised global named _const_time_N. Because this happens during the
                        // pass, those definitions come before the _global declaration.
                        if (offset.IsConstTime)
                        {
                            var val = offset as TimeModel;
                            // Each constant time operand is renamed to a generated global, and
                            // that global is written out before the declarations.
                            inst[i + 1] = $"_const_time_{constIndex++}";
                            sw.Write("{0} {1} = {{{2}}};\n", _CType(offset.Type), inst[i + 1], _ConstTime(val, otherParams.IsRTCBCD));
                        }
                    }
                }
            }
            // In simulation mode and on RT1061, each slot is one int8_t. Otherwise the slots are
            // packed as bits into 32-bit words: (globalTotal - 1) / 32 + 1 words. For example, 70
            // slots need 3 words, and 0 slots still give 1 word because C# integer division
            // truncates -1/32 to 0.
            if (simumode || isRT1061)
                sw.Write("int8_t _global[{0:d}];\n", globalTotal);
            else
            {
                sw.Write("__attribute__ ((section(\".bss.ladder\")))\n");
                sw.Write("uint32_t GlobalMemory[{0:d}];\n", (globalTotal - 1) / 32 + 1);
                sw.Write("volatile uint32_t* _global;\n");
            }
            sw.Write("int16_t _global16[{0:d}];\n", global16Total);
            if (hasist)
                sw.Write("int8_t _ist_last;\n");
            // _stlrst holds, per 32-state group, the state bits waiting to be cleared at the start
            // of the next scan.
            sw.Write("int32_t _stlrst[32];\n");
            sw.Write("int16_t _iter;\n");
            foreach (var item in ctds)
            {
                sw.Write("__attribute__ ((section(\".bss.ladder\")))\n");
                // Counters with an offset below 200 get a 16-bit shadow, and the others get a
                // 32-bit one.
                sw.Write("{1} _ctd_{0} = 0;\n", item.Key, item.Key < 200 ? "int16_t" : "int32_t");
            }
            sw.Write("float _buffer[20];\n");
            sw.Write("float _output_a[64];\n");
            sw.Write("void* _output;\n");
            foreach (var ins in allinsts)
                if (ins[0].Equals("FUNC"))
                {
                    // In download mode, subroutines, ATCH handlers and HSCS handlers are defined
                    // in other generated .c files, so only extern declarations go here. In
                    // simulation mode they are plain prototypes, because everything is written to
                    // one stream.
                    sw.Write("{1} {0};\n", ins.Diagram.ToCFunc(), simumode ? "" : "extern");
                }
            foreach (var atch in atchs)
                sw.Write("{1} void {0}();\n", atch.CName, simumode ? "" : "extern");
            foreach (var hscs in hscss)
                sw.Write("{1} void {0}();\n", hscs.CName, simumode ? "" : "extern");
            sw.Write(_FuncDecls(project));
            sw.Write("extern int32_t _stl_flag;\n");
            // The IST clear functions are generated only when an IST instruction was found.
            // IST_ClearOutput always resets a fixed range of 128 starting at 0.
            if (hasist)
            {
                sw.Write("void IST_ClearState() {\n");
                if (ro_count > 0)
                    _ResetStateRange(sw, ro_start, ro_count, simumode);
                if (at_count > 0)
                    _ResetStateRange(sw, at_start, at_count, simumode);
                sw.Write("}\n");
                sw.Write("void IST_ClearOutput() {\n");
                _ResetOutputRange(sw, 0, 128, simumode);
                sw.Write("}\n");
            }
            // The generated CRST calls _crst, then restores every tracked counter whose offset
            // falls in [start, start+count) from its _ctd_ shadow.
            sw.Write("void CRST(int16_t start, int16_t count) {\n");
            sw.Write("_crst(start, count);\n");
            foreach (var ctd in ctds)
            {
                var inst = ctd.Value;
                sw.Write("if ({0}>=start && {0}<start+count) {1}=_ctd_{0};\n", ctd.Key, inst[1]);
            }
            sw.Write("}\n");
            sw.Write("uint32_t _hscshash = 0;\n");
            // ClearEdge is opened here, and everything written up to its closing brace forms its
            // body. That includes the counter presets, the hash, the stack limit, the memory
            // zeroing and the simulation timer setup.
            sw.Write("void ClearEdge() {\n");
            if (hasist)
            {
                sw.Write("DWord[8048] = 0;\n");
                sw.Write("_ist_last = 0;\n");
            }
            sw.Write("_output = (void*)(&_output_a[0]);\n");
            foreach (var ctd in ctds)
            {
                var inst = ctd.Value;
                // Each tracked counter and its shadow are both reset to the counter's second
                // operand.
                sw.Write("_ctd_{0} = {1} = {2};\n", ctd.Key, inst[1], inst[2]);
            }
            sw.Write("_hscshash = 0;\n");
            // _hscshash XORs the addresses of all HSCS handlers, giving one value that depends on
            // the set of handlers.
            foreach (var hscs in hscss)
            {
                if (hscs.Called != null)
                    sw.Write("_hscshash = (_hscshash ^ (uint32_t)({0}));\n", hscs.CName);
            }
            // The embedded device types listed here get a 512-byte stack limit, and every other
            // type gets 1024.
            switch (project.PLCDevice.Type.Type)
            {
                case EnumPLCType.Embedded:
                case EnumPLCType.Embedded_N:
                case EnumPLCType.Embedded_N_97:
                case EnumPLCType.Embedded_PTU3:
                case EnumPLCType.Embedded_N_AC:
                case EnumPLCType.Embedded_N_AC_novs:
                case EnumPLCType.Embedded_N_DC_novs:
                case EnumPLCType.Embedded_N_AC_open:
                case EnumPLCType.Embedded_N_DC_open:
                case EnumPLCType.Embedded_1401x2:
                case EnumPLCType.Embedded_1401x3:
                case EnumPLCType.Embedded_N_AC_open_9728:
                case EnumPLCType.Embedded_PLC2:
                case EnumPLCType.Embedded_PLC3:
                    sw.Write("SetStackLimit(512);\n");
                    break;
                default:
                    sw.Write("SetStackLimit(1024);\n");
                    break;
            }
            if (!simumode && !isRT1061)
            {
                sw.Write("for (_iter = 0 ; _iter < {0:d}; _iter++) GlobalMemory[_iter] = 0;\n", (globalTotal - 1) / 32 + 1);
                // This maps the word array into the Cortex-M bit-band alias region, where each bit
                // of SRAM at 0x20000000 appears as its own word at 0x22000000. As a result,
                // _global[n] addresses a single bit of GlobalMemory.
                sw.Write("_global = (volatile uint32_t*)(0x22000000 + ((((uint32_t)GlobalMemory - 0x20000000)) << 5));\n");
            }
            else
                sw.Write("for (_iter = 0 ; _iter < {0:d}; _iter++) _global[_iter] = 0;\n", globalTotal);
            sw.Write("for (_iter = 0 ; _iter < {0:d} ; _iter++) _global16[_iter] = 0;\n", global16Total);
            sw.Write("for (_iter = 0 ; _iter < 32 ; _iter++) _stlrst[_iter] = 0;\n");
            sw.Write("rtmode = {0:d};\r\n", project.Params.Other.RealTime_Format);
            if (simumode)
            {
                if (otherParams.IsUseWDG)
                    sw.Write("WDTEnable({0:d});\n", otherParams.WDG_Time);
                sw.Write("for (_iter = 0; _iter < 256; _iter++) SetTOFEnable(_iter, 0);\n");
                foreach (var inst in allinsts)
                {
                    var ins = inst[0];
                    // Each timer and ANS instruction is given its four bytes of _global at its
                    // GlobalAddr as state storage.
                    if (ins == "TON" || ins == "TOF" || ins == "TONR" || ins == "ANS")
                        sw.Write("_ton(0, {0:s}, 0, (D_WORD)(&_global[{2:d}]));\n", inst[1], inst[2], inst.GlobalAddr);
                }
            }
            // Closes ClearEdge.
            sw.Write("}\n");
            if (simumode)
            {
                // This simulation-only helper clears every SBit flagged in one group's _stlrst
                // word, then empties that word.
                sw.Write("void _rst_stlseg(int id) {\n");
                sw.Write("for (_iter = 0 ; _iter < 32 ; _iter++) {\n");
                sw.Write("if ((_stlrst[id]>>_iter)&1) SBit[(id<<5)+_iter] = 0;\n");
                sw.Write("}");
                sw.Write("_stlrst[id] = 0;\n");
                sw.Write("}\n");
            }
            stsizes.Clear();
            // Stack sizes are computed for the main body starting at index 0, and for each
            // subroutine starting just after its FUNC entry.
            _CalcStackSize(allinsts, 0);
            for (int i = 0; i < allinsts.Count(); i++)
            {
                if (allinsts[i][0] == "FUNC")
                {
                    _CalcStackSize(allinsts, i + 1);
                }
            }
            bool main = true;
            sw.Write("void RunLadder()\n{\n");
            // MBit[8026] is set from bit 0x40 of _stl_flag, and then the flag is cleared for the
            // new scan.
            sw.Write("MBit[8026] = ((_stl_flag&0x40) != 0);");
            sw.Write("_stl_flag = 0;\n");
            sw.Write("InitStackStart();\n");
            for (var i = 0; i < stlused.Length; ++i)
            {
                if (stlused[i])
                {
                    // The pending STL resets of each used group are applied in one of three ways.
                    // Simulation calls _rst_stlseg. RT1061 unrolls the 32 bit checks. Other
                    // targets mask the whole SDoubleWord at once.
                    if (simumode)
                        sw.Write("_rst_stlseg({0:d});", i);
                    else if (isRT1061)
                    {
                        for (var j = 0; j < 32; ++j)
                        {
                            sw.Write("if ((_stlrst[{0}]>>{1})&1) SBit[({0}<<5)+{1}] = 0;\n", i, j);
                        }
                        sw.Write("_stlrst[{0:d}] = 0;\n", i);
                    }
                    else
                    {
                        sw.Write("SDoubleWord[{0:d}] &= ~_stlrst[{0:d}];\n", i);
                        sw.Write("_stlrst[{0:d}] = 0;\n", i);
                    }
                }
            }
            _CalcLocalVars(sw, allinsts, 0);
            int nextfun = -1;
            StreamWriter cfile = null;
            cfiles.Clear();
            for (var lIndex = 0; lIndex < allinsts.Count(); lIndex++)
            {
                // Whenever the index passes the previous scan's end, the next segment is scanned
                // up to and including the next POP (or to the list's end). hasroute records
                // whether that segment holds an edge or inversion instruction that InstToCCode may
                // need.
                if (lIndex > nextfun)
                {
                    hasroute = false;
                    for (nextfun = lIndex; nextfun < allinsts.Count(); ++nextfun)
                    {
                        switch (allinsts[nextfun][0])
                        {
                            case "LDMEP":
                            case "LDMEF":
                            case "ORMEP":
                            case "ORMEF":
                            case "INV":
                            case "LDINV":
                            case "ORINV":
                            case "MEP":
                            case "MEF":
                                hasroute = true;
                                break;
                        }
                        if (allinsts[nextfun][0].Equals("POP"))
                            break;
                    }
                }
                PLCInstruction inst = allinsts[lIndex];
                // A FUNC entry closes the current C function and opens the next one. In simulation
                // mode, callleave/callinto bracket every function except the main one.
                if (inst[0] == "FUNC")
                {
                    if (simumode && !main)
                        sw.Write("callleave();\n");
                    sw.Write("}\n\n");
                    main = false;
                    if (!simumode)
                    {
                        // In download mode, each subroutine gets its own downc_N.c file and sw is
                        // pointed at it. From then on, nothing more is written to the caller's
                        // writer, and only the files this method opens are closed here.
                        var cfile_name = string.Format("{0}\\downg\\downc_{1}.c", FileHelper.AppRootPath, cfiles.Count());
                        cfiles.Add(cfile_name);
                        if (cfile != null)
                        {
                            cfile.Close();
                            cfile = null;
                        }
                        sw = cfile = new StreamWriter(cfile_name);
                        sw.Write("#include <stdint.h>\n");
                        sw.Write("#include <stdlib.h>\n");
                        sw.Write("#include <math.h>\n");
                        sw.Write("#include \"downlib.h\"\n");
                        sw.Write("#include \"downf.h\"\n");
                        sw.Write("#include \"downc.h\"\n");
                        sw.Write("#define likely(x) __builtin_expect(!!(x),1)\n");
                        sw.Write("#define unlikely(x) __builtin_expect(!!(x),0)\n");
                        sw.Write("extern char rtmode;\n");
                        // The shared globals defined in the main output are redeclared extern so
                        // the separate file can link to them.
                        if (isRT1061)
                            sw.Write("extern int8_t _global[];\n");
                        else
                            sw.Write("extern int32_t* _global;\n");
                        sw.Write("extern int16_t _global16[];\n");
                        sw.Write("extern int32_t _stlrst[];\n");
                        sw.Write("extern int16_t _iter;\n");
                        sw.Write("extern float _buffer[];\n");
                        sw.Write("extern int32_t _stl_flag;\n");
                        sw.Write("extern float _output_a[];\n");
                        sw.Write("extern void* _output;\n");
                        if (hasist)
                            sw.Write("extern int8_t _ist_last;\n");
                        sw.Write("extern void CRST(int16_t, int16_t);\n");
                        foreach (var ctd in ctds)
                            sw.Write("extern {1} _ctd_{0};\n", ctd.Key, ctd.Key < 200 ? "int16_t" : "int32_t");
                        foreach (var ins in allinsts)
                            if (ins != inst && ins[0].Equals("FUNC"))
                            {
                                sw.Write("extern {0};\n", ins.Diagram.ToCFunc());
                            }
                        foreach (var atch in atchs)
                            sw.Write("extern void {0:s}();\n", atch.CName);
                        foreach (var hscs in hscss)
                            sw.Write("extern void {0:s}();\n", hscs.CName);
                        sw.Write(_FuncDecls(project));
                    }
                    sw.Write(inst.Diagram.ToCFunc());
                    sw.Write("\n{\n");
                    if (simumode && !main)
                        sw.Write("callinto();\n");
                    var func = inst[1];
                    // Local variables are sized from the instructions after this FUNC entry. Stack
                    // tops restart at zero for each function.
                    _CalcLocalVars(sw, allinsts, allinsts.IndexOf(inst) + 1);
                    stackTop = 0;
                    mstackTop = 0;
                }
                else
                    InstToCCode(sw, inst, simumode);
            }
            // Closes the last function, which is RunLadder itself if the program has no
            // subroutines.
            if (simumode && !main) sw.Write("callleave();\n");
            sw.Write("}\n");
            if (cfile != null)
            {
                cfile.Close();
                cfile = null;
            }
            if (atchs.Count() > 0)
            {
                // In download mode, ATCH handlers go in their own downc_atch.c. In simulation
                // mode, they are appended to the current stream.
                if (!simumode)
                {
                    var cfile_name = string.Format("{0}\\downg\\downc_atch.c", FileHelper.AppRootPath);
                    cfiles.Add(cfile_name);
                    sw = cfile = new StreamWriter(cfile_name);
                    sw.Write("#include <stdint.h>\n");
                    sw.Write("#include \"downlib.h\"\r\n");
                    sw.Write("#include \"downf.h\"\r\n");
                    sw.Write("#include \"downc.h\"\r\n\r\n");
                    sw.Write("extern float _output_a[];\n");
                    sw.Write("extern void* _output;\n");
                    foreach (var inst in allinsts)
                    {
                        if (inst[0].Equals("FUNC"))
                            sw.Write("extern void {0:s}();\n", inst[1]);
                    }
                }
                foreach (var atch in atchs)
                {
                    // Each handler body is the called routine's input set-up followed by its
                    // output write-back for this particular ATCH.
                    sw.Write("void {0:s}(){{\n", atch.CName);
                    sw.Write(atch.Called.ToCInput(atch));
                    sw.Write(atch.Called.ToCOutput(atch, simumode));
                    sw.Write("\n}\n");
                }
                if (cfile != null)
                {
                    cfile.Close();
                    cfile = null;
                }
            }
            if (hscss.Count() > 0)
            {
                // HSCS handlers follow the same scheme as ATCH handlers, using downc_hscs.c in
                // download mode.
                if (!simumode)
                {
                    var cfile_name = string.Format("{0}\\downg\\downc_hscs.c", FileHelper.AppRootPath);
                    cfiles.Add(cfile_name);
                    sw = cfile = new StreamWriter(cfile_name);
                    sw.Write("#include <stdint.h>\n");
                    sw.Write("#include \"downlib.h\"\r\n");
                    sw.Write("#include \"downf.h\"\r\n");
                    sw.Write("#include \"downc.h\"\r\n\r\n");
                    sw.Write("extern float _output_a[];\n");
                    sw.Write("extern void* _output;\n");
                    foreach (var inst in allinsts)
                    {
                        if (inst[0].Equals("FUNC"))
                            sw.Write("extern void {0:s}();\n", inst[1]);
                    }
                }
                foreach (var hscs in hscss)
                {
                    sw.Write("void {0:s}(){{\n", hscs.CName);
                    sw.Write(hscs.Called.ToCInput(hscs));
                    sw.Write(hscs.Called.ToCOutput(hscs, simumode));
                    sw.Write("\n}\n");
                }
                if (cfile != null)
                {
                    cfile.Close();
                    cfile = null;
                }
            }
        }
    }
}
