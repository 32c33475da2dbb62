/*
 * Walks the leaves of an FBD logical expression tree from left to right. The path from the root to
 * the current leaf is kept as two parallel stacks: the ancestor nodes, and for each one the index
 * of the child taken. Reset and MoveTo build that path by descending. MoveNext climbs to the
 * nearest ancestor that has an unvisited child, then descends to that child's leftmost leaf.
 * GetDepthAndIndexFromRoot reduces the path to a depth and index pair, in the same form that
 * MoveTo takes.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// FBD逻辑表达式枚举类
    /// </summary>
    public class FBDLogicalExpressionEnumerator : IEnumerator<FBDLogicalExpression>
    {
        /// <summary>
        /// 逻辑表达式的根节点
        /// </summary>
        private FBDLogicalExpression parent;
        /// <summary>
        /// 迭代器，用于元素－运算符对的定位
        /// </summary>
        private int index;
        /// <summary>
        /// 当前元素的父元素列表
        /// </summary>
        private List<FBDLogicalExpression> ps;
        /// <summary>
        /// 当前父元素－元素对的映射索引列表
        /// </summary>
        private List<int> ids;
        /// <summary>
        /// 当前元素
        /// </summary>
        private FBDLogicalExpression cp;
        /// <summary>
        /// 当前元素在当前父元素中的映射索引
        /// </summary>
        private int cid;
        /// <summary>
        /// 当前元素的父运算符
        /// </summary>
        private FBDUnitType op;

        /// <summary>
        /// 构造函数，用于新建逻辑表达式枚举
        /// </summary>
        /// <param name="_parent">枚举的逻辑表达式的根节点</param>
        public FBDLogicalExpressionEnumerator(FBDLogicalExpression _parent)
        {
            // The lists must exist before Reset pushes onto them, and parent must be non-null
            // because Reset reads its Items.
            parent = _parent;
            ps = new List<FBDLogicalExpression>();
            ids = new List<int>();
            cp = null;
            op = null;
            cid = -1;
            index = -1;
            Reset();
        }

        /// <summary>
        /// 析构函数，释放资源
        /// </summary>
        public void Dispose()
        {
            // After this, Current is null and MoveNext returns false at once.
            parent = null;
            ps = null;
            ids = null;
            cp = null;
            op = null;
            cid = -1;
            index = -1;
        }

        /// <summary>
        /// 逻辑表达式的根节点
        /// </summary>
        public FBDLogicalExpression Parent { get { return parent; } }
        /// <summary>
        /// Grows by 2 for each leaf MoveNext reaches, so leaves fall on even positions and the
        /// operator between two leaves on the odd one.
        /// </summary>
        public int Index { get { return index; } }

        /// <summary>
        /// 当前位置相应的元素
        /// </summary>
        public FBDLogicalExpression Current { get { return cp; } }
        /// <summary>
        /// 当前位置相应的元素
        /// </summary>
        object System.Collections.IEnumerator.Current { get { return Current; } }
        /// <summary>
        /// 当前元素的父运算符
        /// </summary>
        public FBDUnitType Operator { get { return op; } }
        /// <summary>
        /// Bottom of the ancestor stack, or null when the current element has no ancestors;
        /// RootIndex is the child index taken from it, or 0.
        /// </summary>
        public FBDLogicalExpression Root { get { return ps.FirstOrDefault(); } }
        public int RootIndex { get { return ids.FirstOrDefault(); } }

        /// <summary>
        /// 将枚举元素设为初始值
        /// </summary>
        public void Reset()
        {
            cp = parent;
            op = null;
            cid = 0;
            index = 0;
            // Follows first children down, so Current starts at the leftmost leaf and every pushed
            // index is 0.
            while (cp.Items.Count() > 0)
            {
                ps.Add(cp);
                ids.Add(cid);
                cp = cp.Items.FirstOrDefault();
                cid = 0;
            }
        }

        /// <summary>
        /// 移到下一位置
        /// </summary>
        public bool MoveNext()
        {
            if (cp == null)
                return false;
            // At a leaf, cid is 0 and Items is empty, so a leaf with ancestors is always left on
            // the first pass. Example: from leaf A under a root with items [A, B], one pop leaves
            // cp as the root and cid as 0.
            while (cid + 1 >= cp.Items.Count() && ps.Count() > 0)
            {
                cp = ps.LastOrDefault();
                cid = ids.LastOrDefault();
                ps.RemoveAt(ps.Count() - 1);
                ids.RemoveAt(ids.Count() - 1);
            }
            // Type of the node whose next child holds the new leaf, which is the operator between
            // the previous leaf and the new one.
            op = cp.Type;
            // Reached only when the climb emptied the stack and the root has no further child, so
            // enumeration ends.
            if (++cid >= cp.Items.Count())
            {
                cp = null;
                return false;
            }
            // The first pass takes child cid and later passes take child 0. In the example, this
            // pushes the root with index 1 and stops at B.
            while (cid < cp.Items.Count())
            {
                ps.Add(cp);
                ids.Add(cid);
                cp = cp.Items[cid];
                cid = 0;
            }
            index += 2;
            return true;
        }

        /// <summary>
        /// 将枚举位置移到特定元素
        /// </summary>
        /// <param name="_depth">指定的深度</param>
        /// <param name="_index">指定的序号</param>
        public bool MoveTo(int _depth, int _index)
        {
            ps.Clear();
            ids.Clear();
            cp = parent;
            cid = 0;
            // _depth-- is skipped once a leaf is reached, so _depth stays positive only when the
            // tree is shallower than requested.
            while (cp.Items.Count() > 0 && _depth-- > 0)
            {
                ps.Add(cp);
                ids.Add(cid);
                cp = cp.Items[cid];
                cid = 0;
            }
            if (_depth > 0)
                return false;
            // MoveNext then advances to the leftmost leaf of child _index + 1, with this node's
            // type as the operator.
            if (_index >= cp.Items.Count())
                return false;
            this.cid = _index;
            index = 0;
            for (int i = 0; i <= cid; i++)
                index += cp.Items[i].Length;
            return MoveNext();
        }

        /// <summary>
        /// 获得当前逻辑表达式的相对于根节点的深度
        /// </summary>
        /// <param name="_depth">返回的深度</param>
        /// <param name="_index">返回的序号</param>
        /// <returns>若当前逻辑表达式是根节点的子孙节点，则返回true，否则返回false</returns>
        public bool GetDepthAndIndexFromRoot(out int _depth, out int _index)
        {
            _depth = 0;
            // After MoveNext has run off the end, cid is the root's item count, so _index is the
            // root's last child index.
            _index = cid - 1;
            if (cp == null)
                return true;
            if (ids.Count() == 0)
                return false;
            _index = ids[_depth];
            // Finds the shallowest level where a child other than the first was taken. For
            // example, indices [0, 2, 0] give _depth 1 and _index 1.
            while (_index == 0 && _depth + 1 < ids.Count())
                _index = ids[++_depth];
            // False when every index on the path is 0, meaning the current leaf is the leftmost
            // one.
            return --_index >= 0;
        }

        /// <summary>
        /// 获得当前逻辑表达式的深度
        /// </summary>
        /// <param name="_depth">返回的深度</param>
        /// <param name="_index">返回的序号</param>
        /// <returns>若当前逻辑表达式是根节点的子孙节点，则返回true，否则返回false</returns>
        public bool GetDepthAndIndex(out int _depth, out int _index)
        {
            if (!GetDepthAndIndexFromRoot(out _depth, out _index))
                return false;
            // For example, a left depth of 3 and a root-relative depth of 1 give 65535 - 3 + 1 =
            // 65533.
            _depth = (ushort.MaxValue - parent.GetLeftDepth()) + _depth;
            return true;
        }
    }
}
