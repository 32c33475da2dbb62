namespace SolmeLin.Shell.Models
{
    using ICSharpCode.AvalonEdit.Document;
    using SolmeLin.Core.Models;

    /// <summary>
    /// 功能块段类
    /// </summary>
    public class FuncBlockSegment : ISegment
    {
        /// <summary>
        /// 核心功能块
        /// </summary>
        FuncBlock core;

        /// <summary>
        /// 段开始值
        /// </summary>
        public int Offset
        {
            get { return core.IndexStart; }
        }

        /// <summary>
        /// 段结束值
        /// </summary>
        public int EndOffset
        {
            // IndexEnd is inclusive while ISegment's EndOffset is exclusive, hence +1. A block
            // spanning 10..14 gives Offset 10, EndOffset 15 and Length 5.
            get { return core.IndexEnd + 1; }
        }

        /// <summary>
        /// 段的长度
        /// </summary>
        public int Length
        {
            get { return EndOffset - Offset; }
        }

        /// <summary>
        /// 功能块分割段
        /// </summary>
        /// <param name="_core">核心功能块</param>
        public FuncBlockSegment(FuncBlock _core)
        {
            // Positions are read from the block on every access, so the segment follows later
            // changes to its indices.
            core = _core;
        }
    }
}
