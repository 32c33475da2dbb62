using System;
using System.Collections.Generic;
using SolmeLin.Core.Generate;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The instruction list of one ladder network: what Update compiled from it (Insts, each line's
    /// ID its index), the fault that stopped it, and whether the network changed since.
    /// </summary>
    public partial class InstructionNetworkModel : IDisposable
    {
        private LadderNetworkModel parent;
        private List<PLCOriginInst> insts;
        private bool isexpand;
        private bool ismodified;
        private ErrorType error;
        private bool isbranchover;

        public InstructionNetworkModel(LadderNetworkModel _parent)
        {
            parent = _parent;
            insts = new List<PLCOriginInst>();
            isexpand = true;
            ismodified = true;
            error = ErrorType.None;
            parent.Changed += OnParentChanged;
        }

        public LadderNetworkModel Parent { get { return parent; } }
        public int ID { get { return parent?.ID ?? 0; } }
        public IList<PLCOriginInst> Insts { get { return insts; } }

        /// <summary>
        /// Rows of the network are shown in the instruction-list view.
        /// </summary>
        public bool IsExpand
        {
            get { return isexpand; }
            set { isexpand = value; }
        }

        public bool IsMasked { get { return parent?.IsMasked ?? false; } }

        /// <summary>
        /// The network changed since Update compiled it (or was never compiled).
        /// </summary>
        public bool IsModified { get { return ismodified; } }

        /// <summary>
        /// Update found a fault: Insts must not be run.
        /// </summary>
        public bool Invalid { get { return error != ErrorType.None || isbranchover; } }
        public bool IsOpenCircuit { get { return error == ErrorType.Open; } }
        public bool IsShortCircuit { get { return error == ErrorType.Short; } }
        public bool IsFusionCircuit { get { return error == ErrorType.HybridLink; } }
        public bool IsBranchOver { get { return isbranchover; } }

        private void OnParentChanged(LadderNetworkModel sender, LadderNetworkChangedEventArgs e)
        {
            ismodified = true;
            parent?.Parent?.Inst?.InvokeChildrenChanged();
        }

        public void Dispose()
        {
            if (parent == null) return;
            parent.Changed -= OnParentChanged;
            Clear();
            parent = null;
        }
    }
}
