/*
 * A WPF panel for choosing an argument value for a ladder instruction. A static list of value
 * entries, shared by every board, is filtered for the current instruction format, argument index
 * and typed argument name, then shown as ValueBoardValueItem rows in LB_Value. Setting InstType
 * looks up InstFormat, and InstFormat, ArgID and ArgName raise change notifications that queue a
 * deferred Children refresh; each Children read rebuilds the rows. Three boolean dependency
 * properties collapse or restore parts of the grid layout, and button, list and keyboard-selection
 * actions are re-raised as NumberClick, TextClick, ValueClick, BackClick and ClearClick events.
 */
using System;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Xml.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using SolmeLin.Utility;
using SolmeLin.Shell.Dialogs;
using SolmeLin.Core.Models;
using SolmeLin.Core.Files;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 元件值选择板，提供交互界面用于选择指令参数，它是一套组件
    /// </summary>
    public partial class ValueBoard : UserControl, INotifyPropertyChanged, IDisposable
    {
        #region Public Method

        /// <summary>
        /// 获取值列表元素个数
        /// </summary>
        /// <returns>值列表元素个数</returns>
        public static int Count()
        {
            // Counts the static list shared by every board, not the filtered rows that one board
            // is showing.
            return ValueList.Count();
        }

        /// <summary>
        /// 将值列表重置为初始化列表
        /// </summary>
        public static void ResetDefault()
        {
            var manager = SolmeLin.Utility.App.IFParent?.ValueManager;
            // Clears first so the defaults replace the recent entries instead of stacking on them.
            // Each Add below prepends, so the last call (M8150) ends up at the head and D8177 at
            // the tail.
            ValueList.Clear();
            Add(manager["D8177"]);
            Add(manager["D8176"]);
            Add(manager["D8175"]);
            Add(manager["D8174"]);
            Add(manager["D8173"]);
            Add(manager["D8142"]);
            Add(manager["D8140"]);
            Add(manager["D8125"]);
            Add(manager["D8124"]);
            Add(manager["D8109"]);
            Add(manager["D8108"]);
            Add(manager["D8093"]);
            Add(manager["D8092"]);
            Add(manager["D8077"]);
            Add(manager["D8076"]);
            Add(manager["M8135"]);
            Add(manager["M8134"]);
            Add(manager["M8119"]);
            Add(manager["M8118"]);
            Add(manager["M8103"]);
            Add(manager["M8102"]);
            Add(manager["M8087"]);
            Add(manager["M8086"]);
            Add(manager["M8071"]);
            Add(manager["M8070"]);
            Add(manager["M8175"]);
            Add(manager["M8174"]);
            Add(manager["M8173"]);
            Add(manager["M8172"]);
            Add(manager["M8171"]);
            Add(manager["M8170"]);
            Add(manager["M8169"]);
            Add(manager["M8168"]);
            Add(manager["M8167"]);
            Add(manager["M8166"]);
            Add(manager["M8165"]);
            Add(manager["M8164"]);
            Add(manager["M8163"]);
            Add(manager["M8162"]);
            Add(manager["M8157"]);
            Add(manager["M8156"]);
            Add(manager["M8155"]);
            Add(manager["M8154"]);
            Add(manager["M8153"]);
            Add(manager["M8054"]);
            Add(manager["M8053"]);
            Add(manager["M8052"]);
            Add(manager["M8051"]);
            Add(manager["M8183"]);
            Add(manager["M8182"]);
            Add(manager["M8181"]);
            Add(manager["M8180"]);
            Add(manager["M8179"]);
            Add(manager["M8178"]);
            Add(manager["M8177"]);
            Add(manager["M8176"]);
            Add(manager["M8161"]);
            Add(manager["M8160"]);
            Add(manager["M8159"]);
            Add(manager["M8158"]);
            Add(manager["M8152"]);
            Add(manager["M8151"]);
            Add(manager["M8150"]);
        }

        /// <summary>
        /// 重置值列表
        /// </summary>
        public static void Reset()
        {
            // Empties the shared list, so every board's Children comes back empty until values are
            // added or raised again.
            ValueList.Clear();
        }

        /// <summary>
        /// 添加一个元件值到值列表开头
        /// </summary>
        /// <param name="value">元件值</param>
        public static void Add(IValueInfo value)
        {
            // Prepends, so the newest value is shown at the top. There is no duplicate check, so
            // adding an entry that is already present leaves two copies; Raise moves an existing
            // entry instead.
            ValueList.AddFirst(value);
        }

        /// <summary>
        /// 将一个元件值移动到值列表开头
        /// </summary>
        /// <param name="value">元件值</param>
        public static void Raise(IValueInfo value)
        {
            // Find uses default equality and returns the first match, so at most one existing copy
            // is removed. If the value is absent, nothing is removed and the value is only
            // prepended, as Add does.
            LinkedListNode<IValueInfo> node = ValueList.Find(value);
            if (node != null)
                ValueList.Remove(node);
            ValueList.AddFirst(value);
        }

        /// <summary>
        /// Writes the names of the shared list into the header, head first.
        /// </summary>
        public static void Save(ValueBoardHeader header)
        {
            // The size is four times the entry count plus two; for example, 3 values give 4 * (2 +
            // 3) = 20.
            header.HeaderSize = 4 * (2 + ValueList.Count());
            int c = 0;
            foreach(var value in ValueList)
            {
                // Names are passed with indexes 0, 1, 2… in list order, so index 0 carries the
                // head, which is the most recently raised or added value.
                header.AllocHeaderString(c++, value.Name);
            }
        }

        public static void Load(ValueBoardHeader header)
        {
            // Rebuilds the shared list from the names in the header. AddLast keeps the order in
            // which spValue stores them.
            ValueList.Clear();
            var manager = SolmeLin.Utility.App.IFParent.ValueManager;
            for (int i = 0; i < header.spValue.Length; i++)
            {
                string name = header.spValue[i].GetString();
                IValueInfo valueinfo = manager[name];
                // Names that the manager resolves to null are skipped without error, so a stored
                // name that no longer resolves makes the list shorter instead of failing the load.
                if (valueinfo != null)
                    ValueList.AddLast(valueinfo);
            }
        }

        #endregion

        #region Public Dependency Property

        /// <summary>
        /// 是否显示左侧辅助符号
        /// </summary>
        public bool IsUsedLeftSide
        {
            get
            {
                return (bool)GetValue(IsUsedLeftSideProperty);
            }
            set
            {
                SetValue(IsUsedLeftSideProperty, value);
            }
        }
        public static readonly DependencyProperty IsUsedLeftSideProperty =
            DependencyProperty.Register("IsUsedLeftSide", typeof(bool), typeof(ValueBoard), new PropertyMetadata(
                true, new PropertyChangedCallback(OnPropertyChanged_IsUsedLeftSide)));
        /// <summary>
        /// Static callback needed by DependencyProperty.Register. It passes the change to the
        /// virtual instance handler, so a subclass can override the layout change.
        /// </summary>
        private static void OnPropertyChanged_IsUsedLeftSide(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ValueBoard)
                ((ValueBoard)d).OnIsUsedLeftSideChanged(e);
        }
        /// <summary>
        /// Values that are not bool are ignored. False zeroes CD_1 to CD_5 and CD_Extend, collapses
        /// the number pad, the register and letter buttons and BD_Label, and stretches LB_Value
        /// over the freed columns. True restores fixed pixel widths and the placement of LB_Value
        /// taken from XAML.
        /// </summary>
        protected virtual void OnIsUsedLeftSideChanged(DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue is bool)
            {
                if(!(bool)e.NewValue)
                {
                    CD_1.Width = new GridLength(0, GridUnitType.Pixel);
                    CD_2.Width = new GridLength(0, GridUnitType.Pixel);
                    CD_3.Width = new GridLength(0, GridUnitType.Pixel);
                    CD_4.Width = new GridLength(0, GridUnitType.Pixel);
                    CD_5.Width = new GridLength(0, GridUnitType.Pixel);
                    CD_Extend.Width = new GridLength(0, GridUnitType.Pixel);
                    UI_Num.Visibility =
                    BN_AI.Visibility =
                    BN_AO.Visibility =
                    BN_C.Visibility =
                    BN_CV.Visibility =
                    BN_D.Visibility =
                    BN_Dot.Visibility =
                    BN_H.Visibility =
                    BN_K.Visibility =
                    BN_M.Visibility =
                    BN_NumA.Visibility =
                    BN_NumB.Visibility =
                    BN_NumC.Visibility =
                    BN_NumD.Visibility =
                    BN_NumE.Visibility =
                    BN_NumF.Visibility =
                    BN_Space.Visibility = Visibility.Collapsed;
                    BD_Label.Visibility = Visibility.Collapsed;
                    // Column 1 with span 9 is fixed here. The true branch restores lbvaluecolumn
                    // and lbvaluecolumnspan, which the constructor captured, so the XAML layout
                    // stays the source of the normal placement.
                    Grid.SetColumn(LB_Value, 1);
                    Grid.SetColumnSpan(LB_Value, 9);
                }
                else
                {
                    // The other two handlers also write CD_Extend and BD_Label, so for these
                    // shared elements the handler that runs last wins. For example, setting
                    // IsUsedUnderLabel to true after IsUsedLeftSide is false shows BD_Label again.
                    CD_1.Width = new GridLength(41, GridUnitType.Pixel);
                    CD_2.Width = new GridLength(48, GridUnitType.Pixel);
                    CD_3.Width = new GridLength(48, GridUnitType.Pixel);
                    CD_4.Width = new GridLength(48, GridUnitType.Pixel);
                    CD_5.Width = new GridLength(48, GridUnitType.Pixel);
                    CD_Extend.Width = new GridLength(48, GridUnitType.Pixel);
                    UI_Num.Visibility =
                    BN_AI.Visibility =
                    BN_AO.Visibility =
                    BN_C.Visibility =
                    BN_CV.Visibility =
                    BN_D.Visibility =
                    BN_Dot.Visibility =
                    BN_H.Visibility =
                    BN_K.Visibility =
                    BN_M.Visibility =
                    BN_NumA.Visibility =
                    BN_NumB.Visibility =
                    BN_NumC.Visibility =
                    BN_NumD.Visibility =
                    BN_NumE.Visibility =
                    BN_NumF.Visibility =
                    BN_Space.Visibility = Visibility.Visible;
                    BD_Label.Visibility = Visibility.Visible;
                    Grid.SetColumn(LB_Value, lbvaluecolumn);
                    Grid.SetColumnSpan(LB_Value, lbvaluecolumnspan);
                }
            }
        }

        /// <summary>
        /// 是否显示右侧辅助符号
        /// </summary>
        public bool IsUsedRightSide
        {
            get
            {
                return (bool)GetValue(IsUsedRightSideProperty);
            }
            set
            {
                SetValue(IsUsedRightSideProperty, value);
            }
        }
        public static readonly DependencyProperty IsUsedRightSideProperty =
            DependencyProperty.Register("IsUsedRightSide", typeof(bool), typeof(ValueBoard), new PropertyMetadata(
                true, new PropertyChangedCallback(OnPropertyChanged_IsUsedRightSide)));
        private static void OnPropertyChanged_IsUsedRightSide(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ValueBoard)
                ((ValueBoard)d).OnIsUsedRightSideChanged(e);
        }
        /// <summary>
        /// Values that are not bool are ignored. False collapses the value column and hides
        /// LB_Value, and makes the NumA to NumF buttons span three columns to fill the space. True
        /// restores a star-sized column and single-column spans.
        /// </summary>
        protected virtual void OnIsUsedRightSideChanged(DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue is bool)
            {
                if(!(bool)e.NewValue)
                {
                    CD_Value.Width = new GridLength(0, GridUnitType.Pixel);
                    LB_Value.Visibility = Visibility.Collapsed;
                    // CD_Extend is also set by the left-side handler (48 or 0 px), so its final
                    // width depends on which property changed last.
                    CD_Extend.Width = new GridLength(41, GridUnitType.Pixel);
                    Grid.SetColumnSpan(BN_NumA, 3);
                    Grid.SetColumnSpan(BN_NumB, 3);
                    Grid.SetColumnSpan(BN_NumC, 3);
                    Grid.SetColumnSpan(BN_NumD, 3);
                    Grid.SetColumnSpan(BN_NumE, 3);
                    Grid.SetColumnSpan(BN_NumF, 3);
                }
                else
                {
                    CD_Value.Width = new GridLength(1, GridUnitType.Star);
                    LB_Value.Visibility = Visibility.Visible;
                    CD_Extend.Width = new GridLength(48, GridUnitType.Pixel);
                    Grid.SetColumnSpan(BN_NumA, 1);
                    Grid.SetColumnSpan(BN_NumB, 1);
                    Grid.SetColumnSpan(BN_NumC, 1);
                    Grid.SetColumnSpan(BN_NumD, 1);
                    Grid.SetColumnSpan(BN_NumE, 1);
                    Grid.SetColumnSpan(BN_NumF, 1);
                }
            }
        }

        /// <summary>
        /// 是否显示下方辅助符号
        /// </summary>
        public bool IsUsedUnderLabel
        {
            get
            {
                return (bool)GetValue(IsUsedUnderLabelProperty);
            }
            set
            {
                SetValue(IsUsedUnderLabelProperty, value);
            }
        }
        public static readonly DependencyProperty IsUsedUnderLabelProperty =
            DependencyProperty.Register("IsUsedUnderLabel", typeof(bool), typeof(ValueBoard), new PropertyMetadata(
                true, new PropertyChangedCallback(OnPropertyChanged_IsUsedUnderLabel)));
        private static void OnPropertyChanged_IsUsedUnderLabel(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ValueBoard)
                ((ValueBoard)d).OnIsUsedUnderLabelChanged(e);
        }
        /// <summary>
        /// False removes the label row and hides BD_Label. It shortens RD_Extend to 17 px and lets
        /// K, H, Dot, Space and NumF span three rows. True restores the 80 px label row, the 24 px
        /// extend row and single-row spans.
        /// </summary>
        protected virtual void OnIsUsedUnderLabelChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                if (!(bool)e.NewValue)
                {
                    RD_Label.Height = new GridLength(0, GridUnitType.Pixel);
                    BD_Label.Visibility = Visibility.Collapsed;
                    RD_Extend.Height = new GridLength(17, GridUnitType.Pixel);
                    Grid.SetRowSpan(BN_K, 3);
                    Grid.SetRowSpan(BN_H, 3);
                    Grid.SetRowSpan(BN_Dot, 3);
                    Grid.SetRowSpan(BN_Space, 3);
                    Grid.SetRowSpan(BN_NumF, 3);
                }
                else
                {
                    RD_Label.Height = new GridLength(80, GridUnitType.Pixel);
                    BD_Label.Visibility = Visibility.Visible;
                    RD_Extend.Height = new GridLength(24, GridUnitType.Pixel);
                    Grid.SetRowSpan(BN_K, 1);
                    Grid.SetRowSpan(BN_H, 1);
                    Grid.SetRowSpan(BN_Dot, 1);
                    Grid.SetRowSpan(BN_Space, 1);
                    Grid.SetRowSpan(BN_NumF, 1);
                }
            }
        }
        #endregion

        #region Private Properties

        bool isdisposed = false;
        public bool IsDisposed { get { return isdisposed; } }
        /// <summary>
        /// A second call returns at once. The shared static ValueList is left as it is, because
        /// other boards read the same list.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed)
                return;

            // Clearing DataContext detaches this control's bindings from itself before the backing
            // fields are reset.
            DataContext = null;

            isdisposed = true;
            defaultfilter = null;
            filter = null;
            // Backing fields are set directly, bypassing the setters, so no format lookup and no
            // change notifications happen during disposal.
            insttype = LadderUnitModel.Types.NULL;
            instformat = null;
            argname = null;
            // An argid of -1 makes ArgText return an empty string.
            argid = -1;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Exposes the filter built in the constructor, so a caller that assigned its own Filter
        /// can put it back.
        /// </summary>
        public Func<IValueInfo, bool> DefaultFilter { get { return defaultfilter; } }

        Func<IValueInfo, bool> filter;
        /// <summary>
        /// A null filter shows every entry of the shared list. Unlike InvokeChildrenChanged, the
        /// setter raises the Children notification at once, on the calling thread.
        /// </summary>
        public Func<IValueInfo, bool> Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                InvokePropertyChanged("Children");
            }
        }

        List<ValueBoardValueItem> children = new List<ValueBoardValueItem>();
        public IEnumerable<ValueBoardValueItem> Children
        {
            get
            {
                // The filter is evaluated only when the ToList below runs, so it uses the field
                // values current at this read.
                IEnumerable<IValueInfo> sources = filter == null ? ValueList : ValueList.Where(filter);

                // 丢弃掉多余的ValueBoardValueItem
                foreach (var child in children)
                {
                    // Every read disposes the previous rows and builds new ones, so row objects
                    // and their IsSelected state from an earlier read do not survive the next
                    // read.
                    child.Dispose();
                }

                // ToList makes children a concrete list, which SelectUp and SelectDown count for
                // their index bounds.
                children = sources.Select(v => new ValueBoardValueItem(v)).ToList();
                return children;
            }
        }

        LadderUnitModel.Types insttype;
        public LadderUnitModel.Types InstType
        {
            get
            {
                return insttype;
            }
            set
            {
                // Assigning the current type returns early, so no format lookup or notifications
                // happen.
                if (insttype == value)
                    return;
                insttype = value;
                // The format is found by the enum's numeric value as an index into
                // LadderUnitModel.Formats.
                InstFormat = LadderUnitModel.Formats[(int)insttype];
            }
        }

        LadderUnitFormat instformat;
        public LadderUnitFormat InstFormat
        {
            get
            {
                return instformat;
            }
            // defaultfilter reads instformat, so a new format refreshes the dependent texts and
            // schedules a rebuild of the rows.
            set
            {
                if (instformat == value)
                    return;
                instformat = value;
                InvokePropertyChanged("InstText");
                InvokePropertyChanged("InstDetail");
                InvokePropertyChanged("ArgText");
                InvokePropertyChanged("ArgsDetail");
                InvokeChildrenChanged();
            }
        }

        bool isrisingedge;
        public bool IsRisingEdge
        {
            get
            {
                return isrisingedge;
            }
            set
            {
                // Only InstText depends on this flag, so it is the only notification raised.
                if (isrisingedge == value)
                    return;
                isrisingedge = value;
                InvokePropertyChanged("InstText");
            }
        }

        int argid;
        public int ArgID
        {
            get
            {
                return argid;
            }
            // The row list depends on Formats[argid] in defaultfilter, so a new index schedules a
            // rebuild. ArgText shows the index counted from 1.
            set
            {
                if (argid == value)
                    return;
                argid = value;
                InvokePropertyChanged("ArgID");
                InvokePropertyChanged("ArgText");
                InvokeChildrenChanged();
            }
        }
        string argname;
        public string ArgName
        {
            get
            {
                return argname;
            }
            // null makes defaultfilter reject every value. An empty string skips the name match,
            // so only the format check applies.
            set
            {
                if (argname == value)
                    return;
                argname = value;
                InvokePropertyChanged("ArgName");
                InvokePropertyChanged("ArgText");
                InvokeChildrenChanged();
            }
        }

        public string InstText
        {
            get
            {
                if (instformat == null)
                    return string.Empty;
                // For example, a format with Name "N" and Describe "D" gives "N(P) D(…)" with the
                // Pulselize resource text inside the last brackets, or "N D" when the flag is off.
                if (isrisingedge)
                    return string.Format("{0}(P) {1}({2})", instformat.Name, instformat.Describe, Properties.Resources.Pulselize);
                return string.Format("{0} {1}", instformat.Name, instformat.Describe);
            }
        }

        public string InstDetail
        {
            get
            {
                if (instformat == null)
                    return string.Empty;
                return instformat.Detail;
            }
        }

        public string ArgText
        {
            get
            {
                // An argid outside 0 to Count-1 gives an empty string. For example, argid 0 with 3
                // formats gives "(1/3)" followed by the Detail of the first format.
                if (instformat == null || argid < 0 || argid >= instformat.Formats.Count)
                    return string.Empty;
                return string.Format("({0}/{1}){2}", argid + 1, instformat.Formats.Count, instformat.Formats[argid].Detail);
            }
        }

        public string ArgsDetail
        {
            get
            {
                if (instformat == null)
                    return string.Empty;
                StringBuilder builder = new StringBuilder();
                // b is true only before the first detail, so newlines go between details and not
                // before the first. A format with no argument formats gives an empty string.
                bool b = true;
                foreach (var vf in instformat.Formats)
                {
                    if (!b)
                        builder.Append('\n');
                    builder.Append(vf.Detail);
                    b = false;
                }
                return builder.ToString();
            }
        }

        #endregion

        #region Event

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when the embedded UI_Num pad reports a number, and for the letter buttons with
        /// values 10 to 15.
        /// </summary>
        public event NumberClickEventHandler NumberClick;

        /// <summary>
        /// Carries the value's underlying IValueInfo (item.Core), not the row wrapper.
        /// </summary>
        public event ValueBoardValueEventHandler ValueClick;

        public event ValueBoardTextEventHandler TextClick;

        public event RoutedEventHandler BackClick;

        public event RoutedEventHandler ClearClick;

        #endregion

        /// <summary>
        /// 可用默认筛选器
        /// </summary>
        Func<IValueInfo, bool> defaultfilter;
        /// <summary>
        /// Column and span of LB_Value as set in XAML. They are read in the constructor so the
        /// left-side handler can restore them after overriding them.
        /// </summary>
        int lbvaluecolumn;
        int lbvaluecolumnspan;
        /// <summary>
        /// 元件列表
        /// </summary>
        static LinkedList<IValueInfo> ValueList = new LinkedList<IValueInfo>();

        public ValueBoard()
        {
            InitializeComponent();
            // Must run after InitializeComponent, so that LB_Value exists, and before any property
            // change moves it.
            lbvaluecolumn = Grid.GetColumn(LB_Value);
            lbvaluecolumnspan = Grid.GetColumnSpan(LB_Value);
            insttype = LadderUnitModel.Types.NULL;
            instformat = null;
            // The closure reads the fields live, so it follows later changes to instformat, argid
            // and argname. A non-empty argname must appear, case-sensitively, in Name, Alias or
            // Comment. The value must then match the current argument format's Supports text: by
            // the first two characters of the name for LocalInfo, or by its Base for other values.
            defaultfilter = new Func<IValueInfo, bool>(vi =>
                {
                    if (instformat == null || argname == null)
                        return false;
                    if (argid < 0 || argid >= instformat.Formats.Count)
                        return false;
                    if (argname.Length > 0 &&
                        !vi.Name.Contains(argname) && !vi.Alias.Contains(argname) && !vi.Comment.Contains(argname))
                        return false;
                    ValueFormat format = instformat.Formats[argid];
                    // 若元件为局部型
                    if (vi is LocalInfo)
                    {
                        LocalInfo li = (vi as LocalInfo);
                        // 格式不支持该号段
                        if (!format.Supports.Contains(li.Name.Substring(0, 2)))
                            return false;
                    }
                    else
                    {
                        ValueModel vm = (vi.Prototype as ValueModel);
                        // 支持的值中是否包含该号段
                        if (!format.Supports.Contains(vm.Base.ToString() + "/"))
                        {
                            if (!format.Supports.EndsWith(vm.Base.ToString()))
                                return false;
                        }
                    }
                    return true;
                });
            // Binding against the control itself lets the XAML read InstText, Children and the
            // other properties.
            DataContext = this;
            // Set through the property so a Children notification is raised. instformat and
            // argname are still null here, so the default filter rejects everything and the board
            // starts empty until InstFormat and ArgName are set.
            Filter = DefaultFilter;
        }

        #region Public Method

        /// <summary>
        /// Wraps around. With nothing selected it picks index 0, and from the last row it returns
        /// to 0; for example, with 5 rows, index 4 becomes 0.
        /// </summary>
        public void SelectDown()
        {
            if (children.Count() == 0)
                return;
            if (LB_Value.SelectedIndex < 0)
                LB_Value.SelectedIndex = 0;
            else
            {
                LB_Value.SelectedIndex = LB_Value.SelectedIndex + 1 >= children.Count() ? 0 : LB_Value.SelectedIndex + 1;
            }
            if (LB_Value.SelectedItem != null)
            {
                LB_Value.ScrollIntoView(LB_Value.SelectedItem);
            }
        }

        public void SelectUp()
        {
            if (children.Count() == 0)
                return;
            // With nothing selected it picks the last row, and index 0 wraps to Count - 1; for
            // example, with 5 rows, index 0 becomes 4.
            if (LB_Value.SelectedIndex < 0)
                LB_Value.SelectedIndex = children.Count() - 1;
            else
                LB_Value.SelectedIndex = LB_Value.SelectedIndex - 1 < 0 ? children.Count() - 1 : LB_Value.SelectedIndex - 1;
            if (LB_Value.SelectedItem != null)
            {
                LB_Value.ScrollIntoView(LB_Value.SelectedItem);
            }
        }

        /// <summary>
        /// Returns true whenever a row is selected, even if no handler is attached to ValueClick.
        /// Returns false without raising anything when nothing is selected.
        /// </summary>
        public bool SelectClick()
        {
            if (LB_Value.SelectedItem is ValueBoardValueItem)
            {
                ValueBoardValueItem item = (ValueBoardValueItem)LB_Value.SelectedItem;
                if (ValueClick != null)
                    ValueClick(this, new ValueBoardValueEventArgs(item.Core));
                return true;
            }
            return false;
        }

        #endregion

        #region Private Method

        protected void InvokePropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        protected void InvokeChildrenChanged()
        {
            // A thread-pool task only queues the Children notification on this control's
            // dispatcher at Background priority. The refresh therefore runs later than pending
            // higher-priority work, and each setter that calls this queues its own refresh.
            Task.Factory.StartNew(() =>
                {
                    Dispatcher.BeginInvoke(
                        DispatcherPriority.Background,
                        new System.Threading.ThreadStart(delegate
                        {
                            InvokePropertyChanged("Children");
                        }));
                });
        }
        private void UI_Num_NumberClick(object sender, NumberClickEventArgs e)
        {
            if (NumberClick != null)
                NumberClick(this, e);
        }

        private void UI_Num_BackClick(object sender, RoutedEventArgs e)
        {
            if (BackClick != null)
                BackClick(this, e);
        }

        private void UI_Num_ClearClick(object sender, RoutedEventArgs e)
        {
            if (ClearClick != null)
                ClearClick(this, e);
        }

        /// <summary>
        /// The button's content text is the text passed on, so a register button inserts exactly
        /// what it shows.
        /// </summary>
        private void BN_Reg_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CustomButton)
            {
                CustomButton btn = (CustomButton)sender;
                if (TextClick != null)
                    TextClick(this, new ValueBoardTextEventArgs(btn.Content.ToString()));
            }
        }

        private void BN_Space_Click(object sender, RoutedEventArgs e)
        {
            if (TextClick != null)
                TextClick(this, new ValueBoardTextEventArgs(" "));
        }

        private void BN_Num_Click(object sender, RoutedEventArgs e)
        {
            if(sender is CustomButton)
            {
                // Maps the first character of the content to a number counted from 'A' as 10. For
                // example, "A" gives 10, "C" gives 12 and "F" gives 15.
                int num = ((CustomButton)sender).Content.ToString()[0] - 'A' + 10;
                if (NumberClick != null)
                    NumberClick(this, new NumberClickEventArgs(num));
            }
        }

        /// <summary>
        /// Copies the list box selection onto each row's IsSelected. Both loops cast every item to
        /// ValueBoardValueItem.
        /// </summary>
        private void LB_Value_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null)
                foreach (ValueBoardValueItem item in e.AddedItems)
                    item.IsSelected = true;
            if (e.RemovedItems != null)
                foreach (ValueBoardValueItem item in e.RemovedItems)
                    item.IsSelected = false;
        }

        private void ListBoxItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is ListBoxItem)
            {
                ListBoxItem listboxitem = (ListBoxItem)sender;
                if (listboxitem.DataContext is ValueBoardValueItem)
                {
                    ValueBoardValueItem item = (ValueBoardValueItem)listboxitem.DataContext;
                    // Hovering selects the row, so hover and keyboard navigation share one
                    // selection and SelectClick acts on the hovered row.
                    LB_Value.SelectedItem = item;
                }
            }
        }

        private void ListBoxItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(sender is ListBoxItem)
            {
                ListBoxItem listboxitem = (ListBoxItem)sender;
                if (listboxitem.DataContext is ValueBoardValueItem)
                {
                    ValueBoardValueItem item = (ValueBoardValueItem)listboxitem.DataContext;
                    // Only the left button raises ValueClick. Handling the tunnelling preview
                    // event means it runs before the ListBoxItem itself handles the press.
                    if (e.ChangedButton == MouseButton.Left)
                    {
                        if (ValueClick != null)
                            ValueClick(this, new ValueBoardValueEventArgs(item.Core));
                    }
                }
            }
        }

        private void TL_Inst_MouseEnter(object sender, MouseEventArgs e)
        {
            BR_InstDetail.Visibility = Visibility.Visible;
            // The position is taken relative to CV_TopMost, the canvas that holds the detail
            // border.
            var pos = e.GetPosition(CV_TopMost);
            // Clamps the popup inside the control: Min keeps the far edge within ActualWidth, and
            // Max keeps the left edge at 0 or more. For example, with width 300, popup 120 and
            // mouse X 250, left becomes 180; a popup wider than the control gets 0.
            Canvas.SetLeft(BR_InstDetail, Math.Max(0, Math.Min(pos.X, ActualWidth - BR_InstDetail.ActualWidth)));
            Canvas.SetTop(BR_InstDetail, Math.Max(0, Math.Min(pos.Y, ActualHeight - BR_InstDetail.ActualHeight)));
        }

        private void TL_Inst_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the border in layout, so its ActualWidth and
            // ActualHeight are still there for clamping on the next enter.
            BR_InstDetail.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Follows the mouse with the same clamping as on enter.
        /// </summary>
        private void TL_Inst_MouseMove(object sender, MouseEventArgs e)
        {
            var pos = e.GetPosition(CV_TopMost);
            Canvas.SetLeft(BR_InstDetail, Math.Max(0, Math.Min(pos.X, ActualWidth - BR_InstDetail.ActualWidth)));
            Canvas.SetTop(BR_InstDetail, Math.Max(0, Math.Min(pos.Y, ActualHeight - BR_InstDetail.ActualHeight)));
        }

        /// <summary>
        /// Same behaviour as the instruction tooltip, applied to the argument detail border.
        /// </summary>
        private void TL_Arg_MouseEnter(object sender, MouseEventArgs e)
        {
            BR_ArgsDetail.Visibility = Visibility.Visible;
            var pos = e.GetPosition(CV_TopMost);
            Canvas.SetLeft(BR_ArgsDetail, Math.Max(0, Math.Min(pos.X, ActualWidth - BR_ArgsDetail.ActualWidth)));
            Canvas.SetTop(BR_ArgsDetail, Math.Max(0, Math.Min(pos.Y, ActualHeight - BR_ArgsDetail.ActualHeight)));
        }

        private void TL_Arg_MouseLeave(object sender, MouseEventArgs e)
        {
            BR_ArgsDetail.Visibility = Visibility.Hidden;
        }

        private void TL_Arg_MouseMove(object sender, MouseEventArgs e)
        {
            var pos = e.GetPosition(CV_TopMost);
            Canvas.SetLeft(BR_ArgsDetail, Math.Max(0, Math.Min(pos.X, ActualWidth - BR_ArgsDetail.ActualWidth)));
            Canvas.SetTop(BR_ArgsDetail, Math.Max(0, Math.Min(pos.Y, ActualHeight - BR_ArgsDetail.ActualHeight)));
        }

        /// <summary>
        /// When the detail text changes size, the current position is clamped again so the larger
        /// border still fits within the control.
        /// </summary>
        private void BR_InstDetail_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double x = Canvas.GetLeft(BR_InstDetail), y = Canvas.GetTop(BR_InstDetail);
            Canvas.SetLeft(BR_InstDetail, Math.Max(0, Math.Min(x, ActualWidth - BR_InstDetail.ActualWidth)));
            Canvas.SetTop(BR_InstDetail, Math.Max(0, Math.Min(y, ActualHeight - BR_InstDetail.ActualHeight)));
        }

        /// <summary>
        /// Same re-clamping as for the instruction detail, applied to the argument detail border.
        /// </summary>
        private void BR_ArgsDetail_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double x = Canvas.GetLeft(BR_ArgsDetail), y = Canvas.GetTop(BR_ArgsDetail);
            Canvas.SetLeft(BR_ArgsDetail, Math.Max(0, Math.Min(x, ActualWidth - BR_ArgsDetail.ActualWidth)));
            Canvas.SetTop(BR_ArgsDetail, Math.Max(0, Math.Min(y, ActualHeight - BR_ArgsDetail.ActualHeight)));
        }

        #endregion
    }
}
