/*
 * Shows the code of one compare function block in an AvalonEdit editor and paints its difference
 * ranges in red behind the text. The Core setter links model and view both ways and loads the
 * model's code into the editor. Setting Pair moves the caret to that pair's start. SetPosition and
 * SetOffset move the caret and then scroll the viewer. If the editor is not loaded yet, they store
 * their arguments in fields and scroll on Loaded. A half-second timer rebuilds brace foldings.
 * ComparePairLayer repaints whenever the visible lines or scroll offset change. Dispose stops the
 * timer and releases the layer.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.AvalonEdit.Rendering;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Managers;
using SolmeLin.Shell.Windows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// CompareFuncBlockViewModel.xaml 的交互逻辑
    /// </summary>
    public partial class CompareFuncBlockViewModel : UserControl, IFuncBlockViewModel
    {
        #region Public Constructor

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="_parent">所在窗口视图</param>
        public CompareFuncBlockViewModel(IProjectCompareViewModel _parent)
        {
            // InitializeComponent has to run first because it creates CodeTextBox, which every
            // later step in this constructor uses.
            InitializeComponent();

            //初始化自动更新代码的时钟
            timer = new DispatcherTimer();
            // Foldings are rebuilt every half second to follow text changes. The timer is
            // stopped in Dispose.
            timer.Interval = TimeSpan.FromSeconds(0.5);
            // Each tick recomputes the foldings from the whole document. Edits made by typing get
            // new fold markers within about half a second.
            timer.Tick += foldingUpdateTimer_Tick;
            timer.Start();

            //初始化代码段折叠管理器
            this.foldingManager = FoldingManager.Install(this.CodeTextBox.TextArea);
            this.foldingStrategy = new BraceFoldingStrategy();
            // This first pass gives the initial text fold markers before the timer's first tick.
            this.foldingStrategy.UpdateFoldings(foldingManager, CodeTextBox.Document);

            //初始化代码段自动缩进策略
            this.CodeTextBox.TextArea.IndentationStrategy = new CSharpIndentationStrategy(CodeTextBox.Options);

            //初始化视图模型
            this.parent = _parent;

            //初始化视图图层
            lypair = new ComparePairLayer(this, TextView);
        }

        #endregion

        #region Public Fields

        /// <summary>
        /// 获取是否已经被释放
        /// </summary>
        public bool IsDisposed { get { return isdisposed; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
            // The flag makes a second Dispose call do nothing, so the timer and the layer are
            // released only once.
            if (isdisposed)
                return;
            isdisposed = true;

            // Dispose stops the timer and releases the layer and the model reference; the folding
            // manager stays in place.
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Tick -= foldingUpdateTimer_Tick;
                this.timer = null;
            }
            // The layer is disposed before the field is cleared. From then on it draws nothing,
            // because its Core goes through the cleared parent reference.
            this.lypair?.Dispose();

            this.core = null;
            this.lypair = null;
        }

        #endregion

        /// <summary>
        /// 获取所在窗口视图
        /// </summary>
        public IProjectCompareViewModel ViewParent
        {
            get { return parent; }
        }

        /// <summary>
        /// 获取或设置该视图对应的功能块模型
        /// </summary>
        public CompareFuncBlockModel Core
        {
            get { return core; }
            set
            {
                // Assigning the same model again returns here, so the editor text is not reloaded
                // and any unsaved edits in the box stay.
                if (this.core == value)
                    return;

                //保存原先的模型对象
                CompareFuncBlockModel _core = this.core;
                // The field is cleared before the old model is detached. While that happens, this
                // view reports no Core.
                this.core = null;

                //原先的模型对象解除对当前视图的引用
                if (_core != null)
                {
                    // The old model's View is cleared whenever it is non-null, without checking
                    // that it pointed at this view.
                    if (_core.View != null)
                        _core.View = null;

                    //指定编辑框内容为空
                    CodeTextBox.Text = string.Empty;
                }


                //填充当前视图内容
                this.core = value;
                // For a null value the editor stays empty (or keeps its text if there was no
                // previous model). The layer is still repainted.
                if (core != null)
                {
                    //设置当前编辑框内容
                    CodeTextBox.Text = core.Code;

                    //设置对应模型对当前视图的引用
                    if(core.View != this)
                        core.View = this;
                }

                //重绘图层
                this.lypair?.InvalidateVisual();
            }
        }
        /// <summary>
        /// A value of any other IModel type makes the cast throw InvalidCastException. A null value
        /// passes through and detaches the current model.
        /// </summary>
        IModel IViewModel.Core
        {
            get { return this.Core; }
            set { this.Core = (CompareFuncBlockModel)value; }
        }
        /// <summary>
        /// Through IViewModel this view reports no parent, even though the public ViewParent
        /// returns the compare window view.
        /// </summary>
        IViewModel IViewModel.ViewParent
        {
            get { return null; }
        }

        /// <summary>
        /// 获取或设置文本差异对
        /// </summary>
        public CompareTextPair Pair
        {
            get { return pair; }
            set
            {
                // Assigning the same pair again does not move the caret.
                if (pair == value)
                    return;
                pair = value;

                // Only the start of the pair is used, with count 0, so the caret moves there and
                // nothing is selected. A null pair is stored without moving anything.
                if(pair != null)
                    SetOffset(pair.CmpStart);
            }
        }

        /// <summary>
        /// 编辑框中的代码
        /// </summary>
        public string Code
        {
            // Reads and writes the editor text directly. Core is not touched here.
            get { return CodeTextBox.Text; }
            set { CodeTextBox.Text = value; }
        }

        /// <summary>
        /// 编辑框的文本区域
        /// </summary>
        TextArea TextArea { get { return CodeTextBox?.TextArea; } }

        /// <summary>
        /// 编辑框的文本组件
        /// </summary>
        TextView TextView { get { return TextArea?.TextView; } }

        /// <summary>
        /// 指定编辑框光标到特定行与列
        /// </summary>
        /// <param name="line">行数</param>
        /// <param name="column">列数</param>
        public void SetPosition(int line, int column)
        {
            //防止在设置光标位置过程中链接选择间隔发生表现变化，屏蔽处理。
            try
            {
                // Errors from moving the caret are swallowed so the scrolling step below still
                // runs.
                CodeTextBox.SetPosition(line, column);
            }
            catch (Exception) { }

            //如果编辑框未加载或者未完全初始化，设置加载后执行的委托
            if (CodeTextBox.ScrollViewer == null || !CodeTextBox.IsLoaded)
            {
                // There is one stored line/column pair. A second call before load overwrites it
                // and adds another handler, and every handler then scrolls with the last stored
                // values.
                _arg0_line = line;
                _arg1_column = column;
                CodeTextBox.Loaded += OnCodeTextBoxLoadedToSetPosition;
                return;
            }

            _SetPosition(line, column);
        }

        /// <summary>
        /// 编辑框加载完成后，再置入光标到特定行与列
        /// </summary>
        /// <param name="sender">指定事件发送者</param>
        /// <param name="e">指定事件参数</param>
        void OnCodeTextBoxLoadedToSetPosition(object sender, RoutedEventArgs e)
        {
            // The handler removes itself first, so a later Loaded event (for example, after the
            // control re-enters the visual tree) does not scroll again.
            CodeTextBox.Loaded -= OnCodeTextBoxLoadedToSetPosition;
            _SetPosition(_arg0_line, _arg1_column);
        }

        /// <summary>
        /// 指定编辑框光标到特定行与列
        /// </summary>
        /// <param name="line">行数</param>
        /// <param name="column">列数</param>
        void _SetPosition(int line, int column)
        {
            try
            {
                var viewer = CodeTextBox.ScrollViewer;
                var fontsize = FontManager.GetFunc().FontSize;

                var vOffset = line * (fontsize * 18.125 / 16) - 25 - viewer.ViewportHeight / 2;
                vOffset = Math.Max(0, vOffset);
                viewer.ScrollToVerticalOffset(vOffset);

                // Each column counts as 16 px. For column 50 in a 600 px wide viewport the offset
                // is 800 − 300 = 500. For column 10 the result clamps to 0.
                var hOffset = column * 16 - viewer.ViewportWidth / 2;
                hOffset = Math.Max(0, hOffset);
                viewer.ScrollToHorizontalOffset(hOffset);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 获取光标所处的坐标
        /// </summary>
        /// <param name="offset">偏移量，默认为获取当前光标的偏移量</param>
        /// <returns>返回所指定偏移量对应的坐标</returns>
        public TextViewPosition? GetPosition(int offset = -1)
        {
            // The default −1 means "use the current caret offset".
            if (offset == -1)
                offset = CodeTextBox.CaretOffset;
            return CodeTextBox.GetPositionFromOffset(offset);
        }

        /// <summary>
        /// 设置光标位置
        /// </summary>
        /// <param name="offset">指定设置的偏移量</param>
        /// <param name="count">指定选择的长度</param>
        public void SetOffset(int offset, int count = 0)
        {
            //防止在设置光标位置过程中链接选择间隔发生表现变化，屏蔽处理。
            try
            {
                // Only a positive count selects text. A zero or negative count just places the
                // caret at the offset.
                if(count > 0)
                    CodeTextBox.Select(offset, count);
                else
                    CodeTextBox.CaretOffset = offset;
            }
            catch (Exception) { }

            //如果编辑框未加载或者未完全初始化，设置加载后执行的委托
            if (CodeTextBox.ScrollViewer == null || !CodeTextBox.IsLoaded)
            {
                _arg0_offset = offset;
                _arg1_count = count;
                CodeTextBox.Loaded += OnCodeTextBoxLoadedToSetOffset;
                return;
            }

            //正常执行滚轮性质以让光标出现在视野中
            _SetOffset(offset, count);
        }

        /// <summary>
        /// 编辑框加载完成后，再置入光标到特定偏移量
        /// </summary>
        /// <param name="sender">指定事件发送者</param>
        /// <param name="e">指定事件参数</param>
        void OnCodeTextBoxLoadedToSetOffset(object sender, RoutedEventArgs e)
        {
            CodeTextBox.Loaded -= OnCodeTextBoxLoadedToSetOffset;
            _SetOffset(_arg0_offset, _arg1_count);
        }

        /// <summary>
        /// 设置光标位置
        /// </summary>
        /// <param name="offset">指定设置的偏移量</param>
        /// <param name="count">指定选择的长度</param>
        void _SetOffset(int offset, int count)
        {
            try
            {
                var viewer = CodeTextBox.ScrollViewer;

                // The scroll target comes from the editor's current Row and Column, which
                // SetOffset has already moved, not from the offset and count passed in.
                int line = CodeTextBox.Row;
                int column = CodeTextBox.Column;
                var fontsize = FontManager.GetFunc().FontSize;

                var vOffset = line * (fontsize * 18.125 / 16) - 25 - viewer.ViewportHeight / 2;
                vOffset = Math.Max(0, vOffset);
                viewer.ScrollToVerticalOffset(vOffset);

                var hOffset = column * 16 - viewer.ViewportWidth / 2;
                hOffset = Math.Max(0, hOffset);
                viewer.ScrollToHorizontalOffset(hOffset);
            }
            catch (Exception) { }
        }

        #region Private Methods

        /// <summary>
        /// 编辑框代码段自动更新
        /// </summary>
        /// <param name="sender">指定事件发送者</param>
        /// <param name="e">指定事件参数</param>
        private void foldingUpdateTimer_Tick(object sender, EventArgs e)
        {
            // Each tick rebuilds foldings from the current document text through the manager
            // installed in the constructor.
            if (foldingStrategy != null)
                foldingStrategy.UpdateFoldings(foldingManager, CodeTextBox.Document);
        }

        #endregion

        #region Private Fields

        bool isdisposed = false;                                        //指定对象是否已经被释放
        IProjectCompareViewModel parent = null;                         //指定所在窗口视图
        CompareFuncBlockModel core = null;
        private CompareTextPair pair = null;
        private FoldingManager foldingManager = null;              //指定代码段折叠管理器
        private AbstractFoldingStrategy foldingStrategy = null;    //指定代码段折叠自动更新方式
        private ComparePairLayer lypair = null;
        private DispatcherTimer timer = null;                     //指定代码段自动更新时钟

        /// <summary>
        /// These fields carry the arguments of SetPosition and SetOffset to the handlers that run
        /// after the editor's Loaded event.
        /// </summary>
        private int _arg0_line;
        private int _arg1_column;
        private int _arg0_offset;
        private int _arg1_count;

        #endregion

    }

    /// <summary>
    /// 文本差异显示图层
    /// </summary>
    class ComparePairLayer : Layer, IDisposable, IWeakEventListener
    {
        /// <summary>
        /// The base layer is created with the Selection layer type so that it can take that layer's
        /// place in the text view.
        /// </summary>
        public ComparePairLayer(CompareFuncBlockViewModel _parent, TextView _textview) : base (_textview, KnownLayer.Selection)
        {
            this.parent = _parent;
            this.textview = _textview;

            // Replace puts this layer where the built-in selection layer was, below the text
            // layer, so the red fills are drawn behind the characters.
            this.textview.InsertLayer(this, KnownLayer.Selection, LayerInsertionPosition.Replace);

            //设置弱事件管理器
            TextViewWeakEventManager.VisualLinesChanged.AddListener(textview, this);
            // Weak listeners keep the text view from holding this layer alive. Both events only
            // trigger a repaint, because the difference rectangles depend on which lines are
            // visible and where.
            TextViewWeakEventManager.ScrollOffsetChanged.AddListener(textview, this);
        }

        #region Public Fields

        /// <summary>
        /// 获取是否已经被释放
        /// </summary>
        public bool IsDisposed { get { return isdisposed; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;
            isdisposed = true;

            // Clearing parent makes Core return null, so OnRender draws nothing after disposal.
            this.textview = null;
            this.parent = null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 获取当前视图对应模型
        /// </summary>
        public CompareFuncBlockModel Core { get { return parent?.Core; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// 弱事件接收方法
        /// </summary>
        /// <param name="managerType">指定事件管理器类型</param>
        /// <param name="sender">指定事件发送者</param>
        /// <param name="e">指定事件参数</param>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events from any other manager return false, which marks them as not handled.
            if (managerType == typeof(TextViewWeakEventManager.VisualLinesChanged) ||
                managerType == typeof(TextViewWeakEventManager.ScrollOffsetChanged))
            {
                InvalidateVisual();
                return true;//处理了事件
            }
            return false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Without a model there are no pairs, and only the base rendering runs.
            if(this.Core != null)
            {
                //建立文本背景几何体生成器
                var GeoBuilder = new BackgroundGeometryBuilder();
                GeoBuilder.AlignToMiddleOfPixels = true;            //对其到像素中间位置
                GeoBuilder.ExtendToFullWidthAtLineEnd = false;      //不用把背景扩展到整行
                GeoBuilder.CornerRadius = 1;                        //圆角半径

                //添加所有差异文本区域背景段落
                foreach (var _pair in this.Core.Pairs.Where(p => p.CmpStart <= p.CmpEnd))
                    GeoBuilder.AddSegment(textview, new UserSegment(_pair.CmpStart, _pair.CmpEnd - _pair.CmpStart + 1));

                // CreateGeometry can return null, for example when no segment is visible, so the
                // drawing call is guarded.
                var geometry = GeoBuilder.CreateGeometry();
                if(geometry != null)
                {
                    // The fill and the 1 px outline use the same colour, so each difference range
                    // shows as a solid rounded block.
                    drawingContext.DrawGeometry(Brushes.IndianRed,
                        new Pen(Brushes.IndianRed, 1), geometry);
                }
            }
        }

        #endregion

        #region Private Fields

        bool isdisposed = false;                //指定对象是否已经被释放
        /// <summary>
        /// The text view is kept because AddSegment needs it to turn document offsets into
        /// on-screen rectangles.
        /// </summary>
        TextView textview = null;
        CompareFuncBlockViewModel parent = null;

        #endregion
    }
}
