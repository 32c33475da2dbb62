using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The arguments from Start to Start+Count-1 of a diagram were reversed in place.
    /// </summary>
    public class LadderDiagramArgumentExchangeEventArgs : EventArgs
    {
        private int start;
        private int count;

        public int Start { get { return start; } }
        public int Count { get { return count; } }

        public LadderDiagramArgumentExchangeEventArgs(int _start, int _count)
        {
            start = _start;
            count = _count;
        }
    }
}
