/*
 * Decides whether a rectangular region of a ladder network forms one closed logic block by walking
 * right to left, from a virtual unit just right of the coil column towards a virtual end unit just
 * left of the top-left cell. TryParseLogicBlock first runs _RegionCheck on the rectangle's shape,
 * then drives a stack-based depth-first search in which _Search marks each popped unit and
 * GetNextElements, with _SearchElement, finds the units feeding it through horizontal and vertical
 * lines. The shared state is the IsSearched flag on the network's units: the walk fails on a
 * broken path, and the block is accepted only if every unit inside the rectangle was reached.
 */
using SolmeLin.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeLin.Core.Generate
{
    public class LadderLogicBlock : IDisposable
    {
        #region 整体结构
        private LadderNetworkModel parent;                        //网络块组优先级的定义位置
        /// <summary>
        /// start sits at XEnd+1 and is unmarked, so it is expanded first; end sits at XStart-1 on
        /// row YStart and is pre-marked, so a branch that reaches it stops there.
        /// </summary>
        private LadderUnitModel start, end;                       //网络块组优先级的开头元素和结尾元素
        private LadderLogicBlockRect logicBlockRect;              //当前网络块组的矩形区域
        public LadderLogicBlock(LadderLogicBlockRect logicBlockRect, LadderNetworkModel parent)
        {
            this.logicBlockRect = logicBlockRect;
            this.parent = parent;
            start = new LadderUnitModel(parent, LadderUnitModel.Types.NULL)
            {
                X = logicBlockRect.XEnd + 1,
                Y = logicBlockRect.YStart,
                IsSearched = false,
            };
            end = new LadderUnitModel(parent, LadderUnitModel.Types.NULL)
            {
                X = logicBlockRect.XStart - 1,
                Y = logicBlockRect.YStart,
                IsSearched = true,
            };
        }
        public LadderNetworkModel Parent
        {
            get
            {
                return parent;
            }
        }
        public LadderLogicBlockRect LogicBlockRect
        {
            get
            {
                return logicBlockRect;
            }
        }
        /// <summary>
        /// Returns true only if the shape checks pass, no branch of the walk breaks, and every unit
        /// in the rectangle was reached.
        /// </summary>
        public bool TryParseLogicBlock()
        {
            //检查区域条件
            if (!_RegionCheck())
            {
                return false;
            }
            //搜索并检查
            LadderGraphCheckModule.ClearSearchedFlag(parent);
            Stack<LadderUnitModel> SearchElement = new Stack<LadderUnitModel>();
            SearchElement.Push(start);
            while (SearchElement.Count>0)
            {
                LadderUnitModel point = SearchElement.Pop();
                if (!_Search(SearchElement, point))
                {
                    return false;
                }
            }
            // Bounds are inclusive, so a unit anywhere in the rectangle that no path reached makes
            // the block invalid.
            return parent
                .GetChildRange(logicBlockRect.XStart, logicBlockRect.XEnd, logicBlockRect.YStart, logicBlockRect.YEnd)
                .All(ele => ele.IsSearched == true);
        }
        private bool _RegionCheck()
        {
            bool flag = true;
            //左上角必须有元素
            flag &= parent.GetChild(logicBlockRect.XStart, logicBlockRect.YStart) != null;
            if (!flag)
            {
                return false;
            }
            //至少一个线圈
            var rangeElems = parent.GetChildRange(logicBlockRect.XEnd, logicBlockRect.XEnd, logicBlockRect.YStart, logicBlockRect.YEnd);
            flag &= rangeElems.Count() > 0;
            if (!flag)
            {
                return false;
            }
            //底部至少一个非水平元素
            rangeElems = parent.GetChildRange(logicBlockRect.XStart, logicBlockRect.XEnd, logicBlockRect.YEnd, logicBlockRect.YEnd);
            flag &= rangeElems.Where(ele => ele.Type != LadderUnitModel.Types.HLINE).Count() > 0;
            if (!flag)
            {
                return false;
            }
            //矩形边界，除了左边最后一列不能有竖直元素
            if(parent.VLines.Where(vline =>
                vline.X >= logicBlockRect.XStart && vline.X < logicBlockRect.XEnd &&
                (vline.Y == logicBlockRect.YStart - 1 || vline.Y == logicBlockRect.YEnd)
                ).Count()>0)
            {
                return false;
            }
            return true;
        }
        private bool _Search(Stack<LadderUnitModel> searchElements, LadderUnitModel point)
        {
            // Pre-marked units, such as end, the generated placeholders and units already
            // expanded, return without being expanded again.
            if (point.IsSearched)
            {
                return true;
            }
            point.IsSearched = true;
            List<LadderUnitModel> list = GetNextElements(point.X, point.Y);
            if (list == null)
            {
                return false;
            }
            foreach(LadderUnitModel ele in list)
            {
                if(ele.Type == LadderUnitModel.Types.NULL)
                {
                    // A path that leaves the block on the left at a row other than YStart does not
                    // close on the top row; when XStart is 0 the placeholder sits at -1 and this
                    // rule does not apply.
                    if(ele.X>=0 && ele.X == logicBlockRect.XStart - 1 && ele.Y != logicBlockRect.YStart)
                    {
                        return false;
                    }
                    // An empty cell inside the block is allowed only when a vertical line touches
                    // it at its own row or at the row above, clamped to YStart.
                    if(ele.X >= logicBlockRect.XStart && parent.GetVLine(ele.X, ele.Y) == null
                        && parent.GetVLine(ele.X, Math.Max(ele.Y-1, logicBlockRect.YStart)) == null)
                    {
                        return false;
                    }
                }
            }
            foreach(LadderUnitModel ele in list)
            {
                // Contains keeps a unit from being pushed twice when several branches lead to it.
                if (!searchElements.Contains(ele))
                {
                    searchElements.Push(ele);
                }
            }
            return true;
        }
        #endregion
        #region 深度优先搜索
        /// <summary>
        /// Returns the units one column left that feed cell (x, y): the same row plus rows joined
        /// by vertical lines in column x-1, passing through horizontal lines by recursion.
        /// </summary>
        private List<LadderUnitModel> GetNextElements(int x, int y)
        {
            // In the leftmost column the only predecessor is the left edge, which counts as end
            // only if it links up to row YStart.
            if (x == logicBlockRect.XStart)
            {
                if (y >= logicBlockRect.YStart)
                {
                    int i = y;
                    // Example: for y = YStart+2 with vertical lines at (XStart-1, YStart+1) and
                    // (XStart-1, YStart), i climbs to YStart and end is returned; with only the
                    // first line i stops at YStart+1, and _Search rejects the placeholder there.
                    for (; i > logicBlockRect.YStart; i--)
                    {
                        if (parent.GetVLine(x - 1, i - 1) == null || i == logicBlockRect.YStart)
                        {
                            break;
                        }
                    }
                    if (i == logicBlockRect.YStart)
                    {
                        return new List<LadderUnitModel>() { end };
                    }
                    else
                    {
                        return new List<LadderUnitModel>()
                        {
                            new LadderUnitModel(parent,LadderUnitModel.Types.NULL)
                            {
                                X=x-1,
                                Y=i,
                                IsSearched=true
                            }
                        };
                    }
                }
                else
                {
                    return new List<LadderUnitModel>()
                    {
                        new LadderUnitModel(parent,LadderUnitModel.Types.NULL)
                        {
                            X=x-1,
                            Y=y,
                            IsSearched=true
                        }
                    };
                }
            }
            List<LadderUnitModel> list = new List<LadderUnitModel>();
            int _x = x - 1, _y = y;
            LadderUnitModel tmp;
            // Each vertical line at row i joins rows i and i+1, so climbing from y-1 collects the
            // element at each row i; with y = 3 and lines at rows 2 and 1, rows 2 and 1 are added
            // if they are not above YStart.
            for (int i=_y-1; parent.GetVLine(_x,i)!=null && i>=logicBlockRect.YStart; i--)
            {
                tmp = _SearchElement(_x, i);
                if (tmp.Type == LadderUnitModel.Types.HLINE)
                {
                    // A horizontal line only passes the signal through, so its own predecessors
                    // are collected instead of the line.
                    list.AddRange(GetNextElements(tmp.X, tmp.Y));
                }
                else
                {
                    list.Add(tmp);
                }
            }
            // Going down, a line at row i adds the element at row i+1, stopping before rows below
            // YEnd.
            for (int i=_y; parent.GetVLine(_x,i)!=null && i<logicBlockRect.YEnd; i++)
            {
                tmp = _SearchElement(_x, i + 1);
                if (tmp.Type == LadderUnitModel.Types.HLINE)
                {
                    list.AddRange(GetNextElements(tmp.X, tmp.Y));
                }
                else
                {
                    list.Add(tmp);
                }
            }
            tmp = _SearchElement(_x, _y);
            if (tmp.Type == LadderUnitModel.Types.HLINE)
            {
                list.AddRange(GetNextElements(tmp.X, tmp.Y));
            }
            else
            {
                list.Add(tmp);
            }
            return list;
        }
        /// <summary>
        /// Resolves cell (x, y) to the unit there, to end, or to a new empty placeholder.
        /// </summary>
        private LadderUnitModel _SearchElement(int x, int y)
        {
            if (x >= logicBlockRect.XStart)
            {
                LadderUnitModel result = parent.GetChild(x, y);
                if (result != null)
                {
                    if(result.Type == LadderUnitModel.Types.HLINE)
                    {
                        // Horizontal lines are never pushed onto the stack, so they are marked
                        // here to pass the final check.
                        result.IsSearched = true;
                    }
                    return result;
                }
            }
            if (x == logicBlockRect.XStart - 1)
            {
                // Climbs the left-edge vertical lines; y changes in place, so the placeholder
                // below carries the topmost row reached.
                for (; parent.GetVLine(x, y - 1)!=null && y-1>=logicBlockRect.YStart; y--) ;
                if (y == logicBlockRect.YStart)
                {
                    return end;
                }
            }
            // Placeholders are pre-marked so _Search never expands them; it only checks their
            // position.
            return new LadderUnitModel(parent,LadderUnitModel.Types.NULL)
            {
                IsSearched = true,
                X = x,
                Y = y
            };
        }
        #endregion

        /// <summary>
        /// Drops the block's references; the network object itself is not changed.
        /// </summary>
        public void Dispose()
        {
            start = null;
            end = null;
            parent = null;
        }
    }
    
    //网络块组区域
    public struct LadderLogicBlockRect
    {
        /// <summary>
        /// The bounds are inclusive.
        /// </summary>
        public int XStart { get; set; }
        public int XEnd { get; set; }
        public int YStart { get; set; }
        public int YEnd { get; set; }
        public LadderLogicBlockRect(int xstart, int xend, int ystart, int yend)
        {
            this.XStart = xstart;
            this.XEnd = xend;
            this.YStart = ystart;
            this.YEnd = yend;
        }
    }
    //梯形图错误异常
    public class LadderErrorException : Exception
    {
        public ErrorType Error { get; set; }
        public LadderNetworkModel RefNetwork { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        /// <summary>
        /// Stores the error type with its network and cell coordinates; no message is passed to the
        /// base exception.
        /// </summary>
        public LadderErrorException(ErrorType Error, LadderNetworkModel RefNetwork, int x, int y)
        {
            this.Error = Error;
            this.RefNetwork = RefNetwork;
            this.X = x;
            this.Y = y;
        }
    }
}
