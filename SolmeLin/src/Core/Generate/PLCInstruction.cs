using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// One instruction-list instruction: the mnemonic (index 0) and its operands, which code
    /// generation may rewrite, with the ladder unit it came from and its place in the program.
    /// </summary>
    public class PLCInstruction
    {
        private List<string> args;
        private string oldinstname;
        private LadderUnitModel prototype;
        private int prototypeid;
        private IOriginInstruction origin;
        private LadderDiagramModel diagram;
        private LadderNetworkModel network;
        private string stackcalc;
        private int globaladdr;
        private FBDValueModel fbdvalue;

        /// <summary>
        /// Splits "MOV D0 D1" at white space.
        /// </summary>
        public PLCInstruction(string text)
        {
            args = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            oldinstname = args.Count > 0 ? args[0] : string.Empty;
            prototypeid = -1;
        }

        public PLCInstruction(string text, LadderUnitModel _prototype)
            : this(text)
        {
            prototype = _prototype;
        }

        /// <summary>
        /// Token index: 0 the mnemonic, n operand n. Writing past the end adds empty tokens.
        /// </summary>
        public string this[int index]
        {
            get { return index >= 0 && index < args.Count ? args[index] : string.Empty; }
            set
            {
                while (args.Count <= index) args.Add(string.Empty);
                args[index] = value;
            }
        }

        public int Count { get { return args.Count; } }

        /// <summary>
        /// The mnemonic as the instruction was built, before code generation rewrote it.
        /// </summary>
        public string OldInstname { get { return oldinstname; } }

        public LadderUnitModel ProtoType
        {
            get { return prototype; }
            set { prototype = value; }
        }

        /// <summary>
        /// Number of the prototype among the network's units, -1 until numbered.
        /// </summary>
        public int PrototypeID
        {
            get { return prototypeid; }
            set { prototypeid = value; }
        }

        /// <summary>
        /// The instruction-list line showing this instruction; both sides keep the link.
        /// </summary>
        public IOriginInstruction Origin
        {
            get { return origin; }
            set
            {
                if (origin == value) return;
                IOriginInstruction old = origin;
                origin = null;
                if (old != null && old.Inst == this) old.Inst = null;
                origin = value;
                if (value != null && value.Inst != this) value.Inst = this;
            }
        }

        public LadderDiagramModel Diagram
        {
            get { return diagram; }
            set { diagram = value; }
        }

        public LadderNetworkModel Network
        {
            get { return network; }
            set { network = value; }
        }

        /// <summary>
        /// The block operation (ANDB, ORB, XORB, POP) that consumes this LD.
        /// </summary>
        public string StackCalc
        {
            get { return stackcalc; }
            set { stackcalc = value; }
        }

        /// <summary>
        /// Slot of the instruction's state in the generated _global array.
        /// </summary>
        public int GlobalAddr
        {
            get { return globaladdr; }
            set { globaladdr = value; }
        }

        /// <summary>
        /// The FBD pin an instruction made from an FBD diagram writes (its first operand).
        /// </summary>
        public FBDValueModel FBDValue
        {
            get { return fbdvalue; }
            set { fbdvalue = value; }
        }

        public override string ToString()
        {
            return string.Join(" ", args);
        }
    }
}
