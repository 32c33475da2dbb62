/*
 * Shows one compare diagram as a read-only list of text lines and scrolls it to a selected compare
 * pair. Assigning Core attaches text-line info objects to the diagram and its networks, and tags
 * each network with the pairs that cover it. Assigning Pair rebuilds Items from the pair's network
 * range and then scrolls the registered ItemPanel to the pair's row and columns. parent must be
 * set before a non-null Core, because the Core setter reads parent.LadderPairs. Core must be set
 * before a non-null Pair, because navigation reads core.Children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;

using SolmeLin.Shell.Windows;
using SolmeLin.Core;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// CompareDiagramViewModel.xaml 的交互逻辑
    /// </summary>
    public partial class CompareDiagramViewModel : UserControl, ILadderDiagramViewModel, ITextLineDiagramViewModel
    {
        private bool isdisposed;
        private IProjectCompareViewModel parent;
        private CompareDiagramModel core;
        private CompareLadderPair pair;
        private CompareDiagramStackPanel itempanel;
        /// <summary>
        /// A flat list with one entry per displayed line. Each entry's ID equals its index, because
        /// it is taken from items.Count() just before the entry is added.
        /// </summary>
        private List<TextLineBaseInfo> items;

        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// Repeated calls return at once. Clearing Core detaches the text info and View from the
        /// model, and clearing Pair rebuilds an empty item list.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;
            DataContext = null;
            parent = null;
            Core = null;
            Pair = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));

        /// <summary>
        /// 程序拥有者
        /// </summary>
        public IProjectCompareViewModel ViewParent { get { return parent; } }
        /// <summary>
        /// Through the general interface no owner is exposed; only the typed ViewParent returns it.
        /// </summary>
        IViewModel IViewModel.ViewParent { get { return null; } }
        /// <summary>
        /// 内存对象
        /// </summary>
        public CompareDiagramModel Core
        {
            get { return core; }
            set
            {
                if (core == value)
                    return;
                var _core = core;
                core = null;
                // Cleanup of the old model is skipped when it is already disposed, so its children
                // are not touched after disposal.
                if (_core != null && !_core.IsDisposed)
                {
                    foreach (var network in _core.Children)
                    {
                        (network.TextInfo as IDisposable)?.Dispose();
                        network.TextInfo = null;
                    }
                    (_core.TextInfo as IDisposable)?.Dispose();
                    _core.TextInfo = null;
                    if (_core.View != null)
                        _core.View = null;
                }
                core = value;
                if (core != null)
                {
                    core.TextInfo = new TextLineDiagramInfo(this, core);
                    foreach (var network in core.Children)
                        network.TextInfo = new TextLineNetworkInfo(this, network);
                    // Each pair that targets this diagram and has a non-empty network and column
                    // range is added to every network it spans. For example, CmpNetStart 2 and
                    // CmpNetEnd 4 add the pair to networks 2, 3 and 4.
                    foreach (var pair in parent.LadderPairs)
                        if (pair.CompareDiagram == core && pair.CmpNetStart <= pair.CmpNetEnd && pair.CX1 <= pair.CX2)
                            for (int i = pair.CmpNetStart; i <= pair.CmpNetEnd; ++i)
                                ((core.Children[i]?.TextInfo as TextLineNetworkInfo).ComparePairs).Add(pair);
                    // The check avoids reassigning View when it already points here.
                    if (core.View != this)
                        core.View = this;
                }
            }
        }
        IModel IViewModel.Core { get { return Core; } set { Core = (CompareDiagramModel)value; } }

        public CompareLadderPair Pair
        {
            get { return pair; }
            set
            {
                if (pair == value)
                    return;
                pair = value;
                // Items are rebuilt before navigating, because the scroll target is looked up in
                // the new list.
                RefreshAll();
                NavigateToComparePair();
            }
        }

        /// <summary>
        /// 画布容器
        /// </summary>
        public CompareDiagramStackPanel ItemPanel { get { return itempanel; } set { itempanel = value; } }
        /// <summary>
        /// 阶梯图内容
        /// </summary>
        public List<TextLineBaseInfo> Items { get { return items; } }

        /// <summary>
        /// 不使用该变量
        /// </summary>
        ISelectRectCore ILadderDiagramViewModel.SelectRect { get { return null; } }

        /// <summary>
        /// 不使用该变量
        /// </summary>
        ISelectAreaCore ILadderDiagramViewModel.SelectArea { get { return null; } }

        public CompareDiagramViewModel(IProjectCompareViewModel _parent)
        {
            this.InitializeComponent();
            parent = _parent;
            // Both setters return at once here, since the fields already hold null. parent is
            // stored first so that a later Core assignment can read its LadderPairs.
            Core = null;
            Pair = null;
            DataContext = this;
        }

        /// <summary>
        /// 重新生成所有行
        /// </summary>
        public void RefreshAll()
        {
            items = new List<TextLineBaseInfo>();
            // A null pair, or a start after the end, publishes an empty list.
            if (pair == null || pair.CmpNetStart > pair.CmpNetEnd)
            {
                InvokePropertyChanged(nameof(Items));
                return;
            }

            for (int i = pair.CmpNetStart; i <= pair.CmpNetEnd; ++i)
            {
                // Networks come from pair.CompareDiagram, not from core.
                CompareNetworkModel finet = pair.CompareDiagram.Children[i];
                TextLineNetworkInfo tfinet = (TextLineNetworkInfo)finet.TextInfo;
                TextLineFormattedText ftnet = tfinet.FTComment;
                // A title takes one line, plus its comment lines when brief-expanded. For example,
                // two comment lines give a blocksize of 3, so three Network_Title entries are
                // added with b set to 0, 1 and 2.
                int blocksize = 1;
                if (finet.IsBriefExpand)
                    blocksize += ftnet.LineNumber;
                for (int b = 0; b < blocksize; ++b)
                    items.Add(new TextLineBaseInfo(items.Count(), TextLineBaseInfo.Types.Network_Title, finet, -1, blocksize, b));

                if (finet.IsExpand)
                {
                    for (int j = 0; j < finet.RowCount; ++j)
                    {
                        TextLineLineInfo flinet = tfinet.Children[j];
                        // Missing rows add no lines, so row indices in Items can skip values.
                        if (flinet == null)
                            continue;
                        
                        blocksize = flinet.BlockSize;

                        //对一个row进行操作
                        for (int b = 0; b < blocksize; ++b)
                            items.Add(new TextLineBaseInfo(items.Count(), TextLineBaseInfo.Types.Unit, finet, j, blocksize, b));
                    }
                }
            }
            
            //PropertyChanged函数是一个通知函数
            InvokePropertyChanged(nameof(Items));
        }

        /// <summary>
        /// 导航，滚动到当前比较对所在的位置
        /// </summary>
        protected void NavigateToComparePair()
        {
            if (pair == null)
                return;
            
            // Navigation gives up when the start network or the first column lies outside the
            // diagram.
            if (pair.CmpNetStart < 0 || pair.CmpNetStart >= core.Children.Count)
                return;
            if (pair.CX1 < 0 || pair.CX1 >= core.Parent.LadderXCapacity)
                return;
            
            // The left edge is the label margin plus CX1 units. For example, CX1 = 3 gives
            // Left_Width + 3 * Unit_Width.
            double _x = TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Unit_Width * pair.CX1;
            // The span is inclusive: CX1 = 2 and CX2 = 4 give 3 * Unit_Width. When the span
            // reaches the last column, that column is widened to UnitOut_Width.
            double _width = TextLineBaseDrawer.Unit_Width * (pair.CX2 - pair.CX1 + 1);
            if (pair.CX2 >= core.Parent.LadderXCapacity - 1)
                _width += TextLineBaseDrawer.UnitOut_Width - TextLineBaseDrawer.Unit_Width;
            _width = Math.Max(_width, 0);
            CompareNetworkModel finet = core.Children[pair.CmpNetStart];
            // This finds the first line of row CY1 in the start network. It is null when the
            // network is collapsed or the row has no lines, and then no scrolling happens.
            TextLineBaseInfo item = items.FirstOrDefault(
                i => i.Type == TextLineBaseInfo.Types.Unit && i.Network == finet && i.Row == pair.CY1);
            // A background task waits 100 ms and then runs the scroll on the panel's dispatcher.
            // itempanel is read again at run time, so a panel that was unregistered in the
            // meantime is skipped.
            Task.Factory.StartNew(
            delegate
            {
                Thread.Sleep(100);
                itempanel?.Dispatcher?.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    if (itempanel == null || item == null)
                        return;
                    // The vertical offset is the item's index in Items.
                    itempanel.SetVerticalOffset(item.ID);
                    // A span at least as wide as the viewport is aligned to its left edge;
                    // otherwise it is centred. For example, a viewport of 500, a width of 100 and
                    // x = 800 give an offset of 800 - 200 = 600, clamped at 0.
                    if (_width >= itempanel.ViewportWidth)
                        itempanel.SetHorizontalOffset(_x);
                    else
                        itempanel.SetHorizontalOffset(Math.Max(0, _x - (itempanel.ViewportWidth - _width) / 2));
                }));
            });
        }

        /// <summary>
        /// The first shown line of each title or row draws it; the view is read-only, so mouse
        /// callbacks do nothing.
        /// </summary>
        public void InvokeViewCreated(ITextLineBaseInfo info) { TextLineDiagramViewModel.ViewCreated(items, info as TextLineBaseInfo); }
        /// <summary>
        /// Both calls pass the shared items list to TextLineDiagramViewModel's static helpers. An
        /// info that is not a TextLineBaseInfo is passed on as null.
        /// </summary>
        public void InvokeViewRemoved(ITextLineBaseInfo info) { TextLineDiagramViewModel.ViewRemoved(items, info as TextLineBaseInfo); }
        public void InvokeMouseDown(ITextLineColumnInfo cinfo, MouseButtonEventArgs e) { }
        public void InvokeMouseUp(ITextLineColumnInfo cinfo, MouseButtonEventArgs e) { }
        public void InvokeMouseMove(ITextLineColumnInfo cinfo, MouseEventArgs e) { }
        public void InvokeMouseLeave(ITextLineColumnInfo cinfo, MouseEventArgs e) { }
        public void InvokeMouseEnter(ITextLineColumnInfo cinfo, MouseEventArgs e) { }
        public void InvokeMouseWheel(ITextLineColumnInfo cinfo, MouseWheelEventArgs e) { }
        public void InvokeDoubleClick(ITextLineColumnInfo cinfo, MouseEventArgs e) { }
    }
}
