/*
 * Lets the user view and edit the briefs and descriptions of ladder diagrams and networks, and the
 * text of line and unit comments inside a network, through one dialog that is bound to itself.
 * Selecting a diagram refreshes the network list, and the selected network index is stored on the
 * diagram model. Changing that index refreshes the inside-comment list and reapplies any
 * preselected comment. Three editing flags decide which target UpdateTextBox loads into the text
 * boxes and which one ApplyTextBox writes back to. Edits are written back when a text box loses
 * focus and when the dialog is hidden; closing only hides it, so the same instance can be shown
 * again.
 */
using SolmeLin.Core.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// CommentEditDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LadderCommentEditDialog : CustomDialog, INotifyPropertyChanged
    {
        private IInteractionFacade ifParent;
        private LadderDiagramModel selecteddiagram;
        private LadderInsideCommentEditItem selectedinside;
        private bool iseditingdiagram;
        private bool iseditingnetwork;
        private bool iseditinginside;
        /// <summary>
        /// Comment waiting to be selected once the inside list is rebuilt; SetInside leaves at most
        /// one of this and preselunitcmt non-null.
        /// </summary>
        private LadderLineComment presellinecmt;
        private LadderUnitComment preselunitcmt;

        public LadderCommentEditDialog(IInteractionFacade _ifParent)
        {
            InitializeComponent();
            ifParent = _ifParent;
            presellinecmt = null;
            preselunitcmt = null;
            DataContext = this;
        }

        #region 成员方法
        /// <summary>
        /// Networks builds new wrapper items on every read, so announcing it makes the bound list
        /// rebuild. The index is read first and written back afterwards so that a selection lost
        /// during the rebuild is restored; the setter acts only if the value differs.
        /// </summary>
        protected void InvokeNetworksChanged()
        {
            int i = SelectedNetworkIndex;
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(Networks)));
            SelectedNetworkIndex = i;
        }
        #endregion

        #region 成员属性
        /// <summary>
        /// 获取或设置父级界面操作器
        /// </summary>
        public IInteractionFacade IFParent => ifParent;
        /// <summary>
        /// 获取使用的项目模型
        /// </summary>
        public IProjectModel Project => IFParent?.Project;
        /// <summary>
        /// 获取梯形图序列
        /// </summary>
        public IEnumerable<LadderDiagramModel> Diagrams => Project?.Diagrams?.Cast<LadderDiagramModel>();
        /// <summary>
        /// 获取网络序列
        /// </summary>
        public IEnumerable<LadderNetworkCommentEditItem> Networks
        {
            get
            {
                // With no diagram selected an empty array is returned, so bindings get an empty
                // list rather than null.
                if (selecteddiagram == null)
                    return new LadderNetworkCommentEditItem[] { };
                else
                    return selecteddiagram.Children.Select(n => new LadderNetworkCommentEditItem(n));
            }
        }
        /// <summary>
        /// 获取内部注释序列
        /// </summary>
        public IEnumerable<LadderInsideCommentEditItem> Insides
        {
            get
            {
                // Items are produced lazily row by row: a row's line comment, if it has one, comes
                // before all of that row's unit comments.
                if (SelectedNetwork == null)
                    yield break;
                foreach (var r in SelectedNetwork.Rows)
                {
                    if (r.LineCmt != null)
                        yield return new LadderInsideCommentEditItem() { LineCmt = r.LineCmt };
                    foreach (var c in r.UnitCmts)
                    {
                        yield return new LadderInsideCommentEditItem() { UnitCmt = c };
                    }
                }
            }
        }
        /// <summary>
        /// 获取或设置选中的梯形图
        /// </summary>
        public LadderDiagramModel SelectedDiagram
        {
            get => selecteddiagram;
            set
            {
                // A new diagram is announced to every dependent property, and then the text boxes
                // are reloaded for the new target.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Diagrams)));
                selecteddiagram = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedDiagram)));
                InvokeNetworksChanged();
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedNetwork)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedNetworkIndex)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Insides)));
                UpdateTextBox();
            }
        }
        /// <summary>
        /// 获取或设置选中网路序号
        /// </summary>
        public int SelectedNetworkIndex
        {
            // The index lives on the diagram model, so each diagram keeps its own selected
            // network; with no diagram selected it reads as 0.
            get => selecteddiagram == null ? 0 : selecteddiagram.SelectedIndex;
            set
            {
                if (selecteddiagram != null && selecteddiagram.SelectedIndex != value)
                {
                    selecteddiagram.SelectedIndex = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedNetworkIndex)));
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Insides)));
                    // Once the new inside list is announced, any pending preselected comment is
                    // looked up again in it.
                    _SetInside();
                    UpdateTextBox();
                }
            }
        }
        /// <summary>
        /// 获取或设置选中的网络
        /// </summary>
        public LadderNetworkModel SelectedNetwork
        {
            get
            {
                if (SelectedDiagram == null)
                    return null;
                // Out-of-range indexes give null; for example -1, or index 5 when NetworkCount is
                // 5, which is one past the last network.
                if (SelectedNetworkIndex < 0)
                    return null;
                if (SelectedNetworkIndex >= SelectedDiagram.NetworkCount)
                    return null;
                return SelectedDiagram.Children[SelectedNetworkIndex];
            }
        }
        /// <summary>
        /// 获取或设置选中的内部注释
        /// </summary>
        public LadderInsideCommentEditItem SelectedInside
        {
            get => selectedinside;
            set
            {
                selectedinside = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedInside)));
                UpdateTextBox();
            }
        }
        /// <summary>
        /// 获取或设置是否正在编辑梯形图注释
        /// </summary>
        public bool IsEditingDiagram
        {
            get => iseditingdiagram;
            set
            {
                // An unchanged value returns early, so the text boxes are not reloaded needlessly.
                if (iseditingdiagram == value) return;
                iseditingdiagram = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsEditingDiagram)));
                UpdateTextBox();
            }
        }
        /// <summary>
        /// 获取或设置是否正在编辑网络注释
        /// </summary>
        public bool IsEditingNetwork
        {
            get => iseditingnetwork;
            set
            {
                if (iseditingnetwork == value) return;
                iseditingnetwork = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsEditingNetwork)));
                UpdateTextBox();
            }
        }
        /// <summary>
        /// 获取或设置是否正在编辑内部注释
        /// </summary>
        public bool IsEditingInside
        {
            get => iseditinginside;
            set
            {
                if (iseditinginside == value) return;
                iseditinginside = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsEditingInside)));
                UpdateTextBox();
            }
        }
        #endregion

        #region 成员变量
        /// <summary>
        /// 获取或设置预选中的行注释
        /// </summary>
        public void SetInside(LadderLineComment linecmt)
        {
            // Records the line comment as pending, clears any pending unit comment, and then tries
            // to select it right away.
            presellinecmt = linecmt;
            preselunitcmt = null;
            _SetInside();
        }
        public void SetInside(LadderUnitComment unitcmt)
        {
            presellinecmt = null;
            preselunitcmt = unitcmt;
            _SetInside();
        }
        /// <summary>
        /// Searches the items currently in CB_Inside using ==; if nothing matches, SelectedInside
        /// becomes null. The pending comment stays recorded, so later network changes retry the
        /// match. With nothing pending, the current selection is left as it is.
        /// </summary>
        protected void _SetInside()
        {
            if (presellinecmt != null)
            {
                SelectedInside = CB_Inside.Items.Cast<LadderInsideCommentEditItem>().FirstOrDefault(ins => ins.LineCmt == presellinecmt);
            }
            else if (preselunitcmt != null)
            {
                SelectedInside = CB_Inside.Items.Cast<LadderInsideCommentEditItem>().FirstOrDefault(ins => ins.UnitCmt == preselunitcmt);
            }
        }
        private void UpdateTextBox()
        {
            // Inside comments show the location panel in place of the brief box, because they have
            // a position and text but no brief.
            if (IsEditingInside)
            {
                SP_Loc.Visibility = Visibility.Visible;
                TB_Brief.Visibility = Visibility.Hidden;
            }
            else
            {
                SP_Loc.Visibility = Visibility.Hidden;
                TB_Brief.Visibility = Visibility.Visible;
            }
            // The target's values overwrite the boxes only when that target exists; otherwise the
            // boxes keep their previous contents.
            if (IsEditingDiagram)
            {
                if (SelectedDiagram != null)
                {
                    TB_Brief.Text = SelectedDiagram.Brief;
                    TB_Description.Text = SelectedDiagram.Description;
                }
            }
            else if (IsEditingNetwork)
            {
                if (SelectedNetwork != null)
                {
                    TB_Brief.Text = SelectedNetwork.Brief;
                    TB_Description.Text = SelectedNetwork.Description;
                }
            }
            else if (IsEditingInside)
            {
                if (selectedinside?.LineCmt != null)
                {
                    // A line comment has only a row, so the column box shows 0.
                    TB_X.Text = "0";
                    TB_Y.Text = selectedinside.LineCmt.Y.ToString();
                    TB_Description.Text = selectedinside.LineCmt.Text;
                }
                else if (selectedinside?.UnitCmt != null)
                {
                    TB_X.Text = selectedinside.UnitCmt.X.ToString();
                    TB_Y.Text = selectedinside.UnitCmt.Y.ToString();
                    TB_Description.Text = selectedinside.UnitCmt.Text;
                }
            }
        }
        /// <summary>
        /// Writes the boxes back to the target that UpdateTextBox loaded, using the same order of
        /// precedence: diagram, then network, then inside comment. For inside comments only the
        /// text is written; the location boxes are not read.
        /// </summary>
        private void ApplyTextBox()
        {
            if (IsEditingDiagram)
            {
                if (SelectedDiagram != null)
                {
                    SelectedDiagram.Brief = TB_Brief.Text;
                    SelectedDiagram.Description = TB_Description.Text;
                }
            }
            else if (IsEditingNetwork)
            {
                if (SelectedNetwork != null)
                {
                    SelectedNetwork.Brief = TB_Brief.Text;
                    SelectedNetwork.Description = TB_Description.Text;
                    // Network items display their brief, so the list is rebuilt to show the new
                    // text.
                    InvokeNetworksChanged();
                }
            }
            else if (IsEditingInside)
            {
                if (selectedinside?.LineCmt != null)
                {
                    selectedinside.LineCmt.Text = TB_Description.Text;
                }
                else if (selectedinside?.UnitCmt != null)
                {
                    selectedinside.UnitCmt.Text = TB_Description.Text;
                }
            }
        }
        #endregion

        #region 事件处理器
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape goes through Close, which Window_Closing turns into Hide, so the hide handler
            // still applies the edits.
            if (e.Key == Key.Escape)
                Close();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps the instance and its selections alive
            // for reuse.
            e.Cancel = true;
            Hide();
        }
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == UIElement.IsVisibleProperty && e.OldValue is bool && e.NewValue is bool)
            {
                // from false to true
                if ((bool)e.OldValue == false && (bool)e.NewValue == true)
                {
                    // On showing, the model may have changed while the dialog was hidden, so the
                    // network list and the boxes are reloaded.
                    InvokeNetworksChanged();
                    UpdateTextBox();
                }

                // from true to false
                if ((bool)e.OldValue == true && (bool)e.NewValue == false)
                {
                    // On hiding, any edits still in the boxes are committed to the model.
                    ApplyTextBox();
                }
            }
        }
        private void TB_Brief_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ApplyTextBox();
        }
        private void TB_Description_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ApplyTextBox();
        }
        #endregion
        #region INotifyPropertyChanged结构
        /// <summary>
        /// Starting with an empty delegate lets the setters raise the event without checking for
        /// null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        #endregion
    }
}
