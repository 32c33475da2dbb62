using System.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// 梯形图单元注释行缓存
    /// </summary>
    public class TextLineCommentFormattedText : TextLineFormattedText
    {
        /// <summary>
        /// 注释引用范围
        /// </summary>
        TextLineCommentRange[] ranges;
        /// <summary>
        /// 目前激活的梯形图单元
        /// </summary>
        LadderUnitModel current;
        /// <summary>
        /// 梯形图单元注释行缓存
        /// </summary>
        /// <param name="_text">注释</param>
        /// <param name="_ranges">引用范围</param>
        public TextLineCommentFormattedText(string _text, System.Collections.Generic.IEnumerable<TextLineCommentRange> _ranges)
            : base(_text, TextLineFormattedText.Types.Comment)
        {
            // The ranges are copied so later changes to the source sequence do not affect the
            // bolding.
            this.ranges = _ranges.ToArray();
            current = null;
        }
        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            // The IsDisposed guard comes before base.Dispose because base.Dispose sets that flag.
            // Reversing the order would skip releasing the ranges.
            if (IsDisposed)
                return;
            base.Dispose();
            foreach (var range in ranges)
                range?.Dispose();
            ranges = null;
            current = null;
        }
        /// <summary>
        /// 引用范围
        /// </summary>
        public TextLineCommentRange[] Ranges { get { return ranges; } }
        /// <summary>
        /// 目前激活的梯形图单元
        /// </summary>
        public LadderUnitModel Current { get { return current; } }
        /// <summary>
        /// 激活梯形图单元
        /// </summary>
        /// <param name="unit">梯形图单元</param>
        public void Enter(LadderUnitModel unit)
        {
            // Only one unit is active at a time. The previous one's bolding is cleared before the
            // new unit's operands are bolded.
            if (current != null)
                Leave(current);
            this.current = unit;
            foreach (var range in ranges)
            {
                // A range is bolded when any operand of the unit is stored under the same
                // ValueInfo as that range. A null unit throws.
                if (unit.Children.FirstOrDefault(v => v?.Store?.Parent == range.Parent) != null)
                {
                    SetFontWeight(System.Windows.FontWeights.Bold, range.Start, range.Count);
                }
            }
        }
        /// <summary>
        /// 解除激活梯形图单元
        /// </summary>
        /// <param name="unit">梯形图单元</param>
        public void Leave(LadderUnitModel unit)
        {
            // The unit argument is ignored. Leaving always clears whatever is active and resets
            // the whole text to normal weight.
            if (current == null)
                return;
            current = null;
            // Resetting the whole text also removes any bold that did not come from Enter.
            SetFontWeight(System.Windows.FontWeights.Normal);
        }
    }
    /// <summary>
    /// 注释行引用范围
    /// </summary>
    public class TextLineCommentRange : System.IDisposable
    {
        /// <summary>
        /// 引用基类
        /// </summary>
        ValueInfo parent;
        /// <summary>
        /// 引用起始
        /// </summary>
        int start;
        /// <summary>
        /// 引用长度
        /// </summary>
        int count;
        /// <summary>
        /// 注释行引用范围
        /// </summary>
        /// <param name="_parent">引用基类</param>
        /// <param name="_start">引用起始</param>
        /// <param name="_count">引用长度</param>
        public TextLineCommentRange(ValueInfo _parent, int _start, int _count)
        {
            parent = _parent;
            start = _start;
            count = _count;
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Only the reference is dropped. Start and Count stay readable after disposal.
            parent = null;
        }
        /// <summary>
        /// 引用基类
        /// </summary>
        public ValueInfo Parent { get { return parent; } }
        /// <summary>
        /// 引用起始
        /// </summary>
        public int Start { get { return start; } }
        /// <summary>
        /// 引用长度
        /// </summary>
        public int Count { get { return count; } }
    }
}
