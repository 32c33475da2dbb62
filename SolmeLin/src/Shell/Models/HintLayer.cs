/*
 * Highlights, in an AvalonEdit text view, the bracket pair beside the caret and the uses of the
 * identifier under it, drawing them in place of the view's caret layer. A caller passes a
 * HintLayerSurrounding to Update, which starts a background task running _Update. That task fills
 * three segment lists, then asks for a redraw back on the dispatcher thread. OnRender turns the
 * two bracket lists and the variable list into two geometries drawn in two brushes. The lists are
 * shared between the worker and rendering, and the isupdating flag folds Update calls that arrive
 * mid-pass into another pass of the same task.
 */
namespace SolmeLin.Shell.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Editing;
    using ICSharpCode.AvalonEdit.Rendering;
    using ICSharpCode.AvalonEdit.Utils;
    using SolmeLin.Core.Models;

    /// <summary>
    /// 文本提示层
    /// </summary>
    public class HintLayer : Layer, IDisposable, IWeakEventListener
    {
        /// <summary>
        /// 核心功能块
        /// </summary>
        FuncBlockModel core;

        /// <summary>
        /// 文本视图
        /// </summary>
        TextView textview;

        /// <summary>
        /// 提示层周围信息
        /// </summary>
        HintLayerSurrounding info;

        /// <summary>
        /// 左侧括号对段
        /// </summary>
        List<UserSegment> lbsegments;

        /// <summary>
        /// 右侧括号对段
        /// </summary>
        List<UserSegment> rbsegments;

        /// <summary>
        /// 变量对段
        /// </summary>
        List<UserSegment> varsegments;

        /// <summary>
        /// 更新计时器
        /// </summary>
        DispatcherTimer updatetimer;

        /// <summary>
        /// 是否需要更新
        /// </summary>
        bool isupdating;

        /// <summary>
        /// 更新任务
        /// </summary>
        Task updatetask;

        /// <summary>
        /// 左侧括号
        /// </summary>
        static readonly char[] LeftBrackets = new char[] { '{', '[', '(' };

        /// <summary>
        /// 右侧括号
        /// </summary>
        static readonly char[] RightBrackets = new char[] { '}', ']', ')' };

        /// <summary>
        /// 替换画笔（浅海蓝）
        /// </summary>
        static readonly Brush HintBrush1 = Brushes.LightSkyBlue;

        /// <summary>
        /// 替换画笔（浅蓝）
        /// </summary>
        static readonly Brush HintBrush2 = Brushes.LightBlue;

        /// <summary>
        /// 文本提示层构造函数
        /// </summary>
        /// <param name="_core">核心功能块</param>
        /// <param name="_textview">文本视图</param>
        public HintLayer(FuncBlockModel _core, TextView _textview)
            : base(_textview, KnownLayer.Caret)
        {
            core = _core;
            textview = _textview;
            // Replaces the view's caret layer in its layer stack rather than being added beside
            // it, so the highlights are drawn at that layer's position.
            textview.InsertLayer(this, KnownLayer.Caret, LayerInsertionPosition.Replace);
            // Segment offsets map to screen positions only through the current visual lines, so a
            // re-layout or a scroll must trigger a redraw; weak listeners let the text view raise
            // these events without keeping this layer alive.
            TextViewWeakEventManager.VisualLinesChanged.AddListener(textview, this);
            TextViewWeakEventManager.ScrollOffsetChanged.AddListener(textview, this);

            lbsegments = new List<UserSegment>();
            rbsegments = new List<UserSegment>();
            varsegments = new List<UserSegment>();
            updatetimer = new DispatcherTimer();
        }

        /// <summary>
        /// 事件响应
        /// </summary>
        /// <param name="managerType">事件类型</param>
        /// <param name="sender">发生对象</param>
        /// <param name="e">事件参数</param>
        /// <returns>bool</returns>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only the two subscribed events are handled; returning false for any other manager
            // type tells the weak event manager the event was not handled.
            if (managerType == typeof(TextViewWeakEventManager.VisualLinesChanged) ||
                managerType == typeof(TextViewWeakEventManager.ScrollOffsetChanged))
            {
                InvalidateVisual();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 销毁变量
        /// </summary>
        public void Dispose()
        {
            // After this, view and textarea resolve to null, since both are reached through core.
            core = null;
            textview = null;
        }

        /// <summary>
        /// 文件视图
        /// </summary>
        FuncBlockViewModel view
        {
            // Null when core has been cleared by Dispose or when its View is not a
            // FuncBlockViewModel.
            get { return core?.View as FuncBlockViewModel; }
        }

        /// <summary>
        /// 文本编辑区
        /// </summary>
        TextArea textarea
        {
            get { return view?.CodeTextBox.TextArea; }
        }

        /// <summary>
        /// 提示层周围信息
        /// </summary>
        public HintLayerSurrounding Info
        {
            get { return info; }
        }

        /// <summary>
        /// 括号对段
        /// </summary>
        public IEnumerable<UserSegment> BracketSegments
        {
            get
            {
                // Concat is lazy, so the lists are read as they stand when the caller enumerates,
                // not when this getter runs; the pair found before the caret comes first.
                return lbsegments.Concat(rbsegments);
            }
        }

        /// <summary>
        /// 变量对段
        /// </summary>
        public IEnumerable<UserSegment> VariableSegments
        {
            get
            {
                return varsegments;
            }
        }

        /// <summary>
        /// 修改此提示层信息
        /// </summary>
        /// <param name="_info">提示层信息</param>
        public void Update(HintLayerSurrounding _info)
        {
            // The new info is stored even while a pass is running, because _Update reads info
            // afresh on every loop pass.
            info = _info;

            // Set before the check below so that, if a task is already running, its while loop
            // sees the flag and runs again with this info; two calls in quick succession start
            // only one task, whose loop picks up the later info.
            isupdating = true;

            if (updatetask == null || updatetask.IsCompleted)
            {
                // Old highlights are dropped and a redraw is requested at once, so stale marks do
                // not linger while the new search runs.
                lbsegments.Clear();
                rbsegments.Clear();
                varsegments.Clear();

                InvalidateVisual();

                // The search runs on a thread-pool task; Update returns without waiting for it.
                updatetask = Task.Factory.StartNew(_Update);
            }
        }

        /// <summary>
        /// 修改此提示层（异步函数）
        /// </summary>
        private void _Update()
        {
            while (isupdating)
            {
                // The flag is cleared before the pass, so an Update arriving during the pass sets
                // it again and the loop runs once more.
                isupdating = false;

                lbsegments.Clear();
                rbsegments.Clear();
                varsegments.Clear();

                int i = 0;
                char lb = '\0';
                char rb = '\0';
                int left;
                int count;
                FuncBlock block;
                bool foundvar;

                #region 正向查找括号位置
                try
                {
                    // First case: the character just before the caret is a closing bracket, and
                    // its index in RightBrackets picks the matching opener from LeftBrackets.
                    i = Array.IndexOf(RightBrackets, info.LastChar);
                    if (i >= 0)
                    {
                        lb = LeftBrackets[i];
                        rb = RightBrackets[i];
                        // left starts on the closing bracket itself and count is the number of
                        // still-unmatched closers; each step looks at the character before left.
                        left = info.Offset - 1;
                        count = 1;
                        // Only the chosen bracket kind is counted, and brackets inside strings or
                        // comments count like any other. Example: text "(a)" with the caret at 3:
                        // left goes 2, then 1, where the '(' at index 0 drops count to 0; the loop
                        // decrement then leaves left at 0, the opener's index.
                        for (; count > 0 && left > 0; left--)
                        {
                            if (info.Text[left - 1] == rb)
                                count++;
                            if (info.Text[left - 1] == lb)
                                count--;
                        }
                        // count still above zero means the start of the text was reached without a
                        // match, so nothing is marked.
                        if (count <= 0)
                        {
                            lbsegments.Add(new UserSegment(left, 1));
                            lbsegments.Add(new UserSegment(info.Offset - 1, 1));
                        }
                    }
                }
                catch (Exception)
                {

                }
                #endregion

                #region 反向查找括号位置
                try
                {
                    // Second case: the character at the caret is an opening bracket. It runs
                    // independently of the first, so with the caret between ')' and '(' both pairs
                    // are marked.
                    i = Array.IndexOf(LeftBrackets, info.NextChar);
                    if (i >= 0)
                    {
                        lb = LeftBrackets[i];
                        rb = RightBrackets[i];
                        // The scan moves right from the character after the opener. Example: text
                        // "(a)" with the caret at 0: left 1 is 'a', at left 2 the ')' brings count
                        // to 0, and the loop increment leaves left at 3, hence the closer is
                        // marked at left - 1.
                        left = info.Offset + 1;
                        count = 1;
                        for (; count > 0 && left < info.Text.Length; left++)
                        {
                            if (info.Text[left] == rb)
                                count--;
                            if (info.Text[left] == lb)
                                count++;
                        }
                        if (count <= 0)
                        {
                            rbsegments.Add(new UserSegment(left - 1, 1));
                            rbsegments.Add(new UserSegment(info.Offset, 1));
                        }
                    }
                }
                catch (Exception)
                {

                }
                #endregion

                #region 查找变量位置
                // An exception anywhere in the lookup ends it for this pass, keeping whatever
                // variable segments were added before it.
                try
                {
                    // Word is the run of letters, digits and '_' around the caret; when it is
                    // empty the caret is not on an identifier and no variable is marked.
                    if (info?.Word != null && info.Word.Length > 0)
                    {
                        block = info.Block;
                        foundvar = false;
                        bool foundvirtual = false;

                        FuncBlock_FuncHeader fh = null;
                        // With the caret in a function header, the scope is the header's body
                        // block and the name is looked up only among that block's VirtualAssigns;
                        // a match marks uses from the header start to the end of the body.
                        if (block is FuncBlock_FuncHeader)
                        {
                            fh = block as FuncBlock_FuncHeader;
                            block = fh.Block;
                            foreach (FuncBlock_Assignment assign in (block as FuncBlock_Local).VirtualAssigns)
                            {
                                if (assign.Name.Equals(info.Word))
                                {
                                    foundvar = true;
                                    foundvirtual = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            #region 向上查找局部变量
                            // Walk outward from the caret's block, checking each block's direct
                            // child definitions, and stop at the first match or at a local block
                            // that belongs to a function header. If the loop ends without a match
                            // and block is not null, block is that function body.
                            while (block != null && !(block is FuncBlock_Local && (block as FuncBlock_Local).FuncHeader != null))
                            {
                                _FindLocal(block, ref foundvar);
                                if (foundvar)
                                    break;
                                block = block.Parent;
                            }
                            #endregion

                            // In the function body, its VirtualAssigns are checked first, then its
                            // own direct child definitions.
                            if (!foundvar && block is FuncBlock_Local)
                            {
                                FuncBlock_Local blocklocal = block as FuncBlock_Local;
                                fh = blocklocal.FuncHeader;
                                if (fh != null)
                                {
                                    foreach (FuncBlock_Assignment assign in blocklocal.VirtualAssigns)
                                    {
                                        if (assign.Name.Equals(info.Word))
                                        {
                                            foundvar = true;
                                            foundvirtual = true;
                                            break;
                                        }
                                    }
                                }
                                if (!foundvar)
                                {
                                    _FindLocal(block, ref foundvar);
                                }
                            }
                            if (!foundvar)
                            {
                                // Still not found: if the function body sits directly under the
                                // root, the root's child definitions are searched and the root
                                // becomes the scope.
                                if (block?.Parent is FuncBlock_Root)
                                {
                                    block = block.Parent;
                                    _FindLocal(block, ref foundvar);
                                }
                            }
                        }

                        // block is now the scope whose definitions held the name; uses are
                        // searched only in its text, from its IndexStart, or from the header start
                        // for VirtualAssigns, up to but not including IndexEnd.
                        if (foundvar && block != null)
                        {
                            string text;
                            if (foundvirtual)
                            {
                                text = info.Text.Substring(fh.IndexStart, block.IndexEnd - fh.IndexStart);
                            }
                            else
                            {
                                text = info.Text.Substring(block.IndexStart, block.IndexEnd - block.IndexStart);
                            }
                            // Uses returns indexes within the substring, so the scope's start is
                            // added back. Example: a scope starting at 100 with a use at index 7
                            // gives a segment at 107 with the word's length.
                            foreach (int index in info.Uses(text))
                            {
                                if (foundvirtual)
                                {
                                    varsegments.Add(new UserSegment(fh.IndexStart + index, info.Word.Length));
                                }
                                else
                                {
                                    varsegments.Add(new UserSegment(block.IndexStart + index, info.Word.Length));
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
                #endregion
            }

            // InvalidateVisual has to run on the UI thread. Invoke blocks the worker until it has
            // run there. An Update that came after the last pass saw this task running and started
            // none, so its info is taken up here, on the thread where Update runs.
            Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                () =>
                {
                    InvalidateVisual();
                    // The running task is this one, still incomplete while it waits inside Invoke;
                    // clearing the field lets the Update call below start a fresh task instead of
                    // finding a busy one.
                    updatetask = null;
                    if (isupdating)
                        Update(info);
                }));
        }

        /// <summary>
        /// 摘录此功能块中的局部变量
        /// </summary>
        /// <param name="block">功能块</param>
        /// <param name="foundvar">是否找到</param>
        private void _FindLocal(FuncBlock block, ref bool foundvar)
        {
            // Only the block's direct children are examined: single assignments by name and every
            // definition in an assignment series; nested blocks are not entered. foundvar is only
            // ever set to true, and every caller passes it in as false.
            foreach (FuncBlock child in block.Childrens)
            {
                if (child is FuncBlock_Assignment && (child as FuncBlock_Assignment).Name.Equals(info.Word))
                {
                    foundvar = true;
                    break;
                }
                else if (child is FuncBlock_AssignmentSeries)
                {
                    foreach (FuncBlock_Assignment assign in (child as FuncBlock_AssignmentSeries).Defines)
                    {
                        if (assign.Name.Equals(info.Word))
                        {
                            foundvar = true;
                            break;
                        }
                    }
                }
                if (foundvar)
                    break;
            }
        }

        /// <summary>
        /// 重写界面渲染
        /// </summary>
        /// <param name="drawingContext">绘图上下文</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Without info Update has never been called, so there is nothing to mark.
            if (info == null)
                return;

            // While any text is selected, no hints are drawn at all.
            if (textarea.Selection.Segments.Count() > 0)
            {
                return;
            }

            BackgroundGeometryBuilder gbuilder = null;
            Geometry geometry = null;

            // ExtendToFullWidthAtLineEnd off keeps a mark on the last character of a line from
            // stretching to the view's edge.
            gbuilder = new BackgroundGeometryBuilder();
            gbuilder.AlignToMiddleOfPixels = true;
            gbuilder.ExtendToFullWidthAtLineEnd = false;
            gbuilder.CornerRadius = 1;

            // An exception from AddSegment stops adding the remaining bracket segments, but those
            // already added are still drawn.
            try
            {
                foreach (UserSegment segment in BracketSegments)
                {
                    gbuilder.AddSegment(textview, segment);
                }
            }
            catch (Exception)
            {

            }
            geometry = gbuilder.CreateGeometry();
            drawingContext.DrawGeometry(HintBrush1, null, geometry);

            // A fresh builder, so the variable geometry holds none of the bracket segments and
            // gets its own brush.
            gbuilder = new BackgroundGeometryBuilder();
            gbuilder.AlignToMiddleOfPixels = true;
            gbuilder.ExtendToFullWidthAtLineEnd = false;
            gbuilder.CornerRadius = 1;

            try
            {
                foreach (UserSegment segment in VariableSegments)
                {
                    gbuilder.AddSegment(textview, segment);
                }
            }
            catch (Exception)
            {

            }

            geometry = gbuilder.CreateGeometry();
            drawingContext.DrawGeometry(HintBrush2, null, geometry);
        }
    }
}
