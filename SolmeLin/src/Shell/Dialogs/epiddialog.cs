/*
 * Edits the PID loops of an EPIDModel through a tree of pages. Setting Core runs CoreInstall,
 * which builds eight loop checkboxes on CV_Main and, for each existing item, a tree group and a
 * hidden EPIDItemView. UI_Tree holds a root node, each loop's pages under root, and a finish node.
 * Checking a box adds an item with its tree and view, and unchecking removes them after
 * confirmation. Core.Items, items and views must stay index-aligned. Selecting a node shows the
 * matching panel, Prev/Next walk the pages, and isignoreloopchecking mutes the checkbox handlers
 * while code sets IsChecked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Linq;

using SolmeLin.Dock.TreeList;
using SolmeLin.Utility;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// PID指令对话框
    /// </summary>
    public partial class EPIDDialog : CustomDialog, IDisposable
    {
        /// <summary>
        /// Tree node for the loop-selection page (CV_Main). Prev stops here, and selecting it
        /// disables BN_Prev.
        /// </summary>
        private EPIDTreeItemCtx root;
        /// <summary>
        /// Tree node for the closing page (CV_Fin). Next stops here, and selecting it disables
        /// BN_Next.
        /// </summary>
        private EPIDTreeItemCtx fin;
        /// <summary>
        /// Parallel to Core.Items: entry i is the tree of Core.Items[i]. OnLoopUnchecked removes
        /// the same index from Core.Items, items and views, so the three lists must be appended and
        /// removed together.
        /// </summary>
        private List<EPIDTreeLoopItem> items;
        /// <summary>
        /// Holds one box per loop number, in ID order 0 to 7, so ckxs[n] is the box for loop n.
        /// </summary>
        private List<EPIDLoopCheckBox> ckxs;
        private List<EPIDItemView> views;
        /// <summary>
        /// While true, the Checked, Unchecked and LoopIndex handlers return at once. This lets code
        /// set IsChecked without creating or deleting items.
        /// </summary>
        private bool isignoreloopchecking;

        /// <summary>
        /// 构造函数
        /// </summary>
        public EPIDDialog() : base()
        {
            this.InitializeComponent();
            items = new List<EPIDTreeLoopItem>();
            ckxs = new List<EPIDLoopCheckBox>();
            views = new List<EPIDItemView>();
        }

        /// <summary>
        /// Setting Core to null makes OnCoreChanged run CoreUninstall on the old model, which
        /// detaches item handlers and removes the checkboxes.
        /// </summary>
        public void Dispose()
        {
            this.Core = null;
            return;
        }

        public static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(EPIDModel), typeof(EPIDDialog), new PropertyMetadata(null, OnPropertyChanged_Core));

        public EPIDModel Core
        {
            get { return (EPIDModel)this.GetValue(CoreProperty); }
            set { this.SetValue(CoreProperty, value); }
        }

        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDDialog)
            {
                ((EPIDDialog)d).OnCoreChanged(e);
            }
        }

        /// <summary>
        /// The old model is uninstalled first because CoreUninstall empties ckxs. CoreInstall's
        /// ckxs[item.LoopIndex] then indexes only the eight fresh boxes rather than sixteen.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is EPIDModel)
            {
                CoreUninstall((EPIDModel)e.OldValue);
            }
            if (e.NewValue is EPIDModel)
            {
                CoreInstall((EPIDModel)e.NewValue);
            }

            // IsEdit is computed after installing, so it reflects the new model; a null Core gives
            // false.
            this.IsEdit = Core == null ? false : Core.LadderMode == LadderModes.LD_EDIT;

            return;
        }

        /// <summary>
        /// 表示是否不处于监视模式
        /// </summary>
        public static readonly DependencyProperty IsEditProperty = DependencyProperty.Register("IsEdit", typeof(bool), typeof(EPIDDialog), new PropertyMetadata(true, OnPropertyChanged_IsEdit));

        /// <summary>
        /// 表示是否不处于监视模式
        /// </summary>
        public bool IsEdit
        {
            get { return (bool)this.GetValue(IsEditProperty); }
            protected set { this.SetValue(IsEditProperty, value); }
        }

        private static void OnPropertyChanged_IsEdit(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EPIDDialog)
            {
                ((EPIDDialog)d).OnIsEditChanged(e);
            }
        }

        protected virtual void OnIsEditChanged(DependencyPropertyChangedEventArgs e)
        {
            return;
        }

        protected void CoreInstall(EPIDModel core)
        {
            // Eight boxes with IDs 0 to 7 are stacked 18 units apart at x = 32. For example, ID 3
            // sits at y = 100 + 54 = 154. Outside edit mode they are disabled, so loops cannot be
            // added or removed.
            for (int i = 0; i < 8; i++)
            {
                EPIDLoopCheckBox ckx = new EPIDLoopCheckBox() { ID = i };
                if (Core.LadderMode != LadderModes.LD_EDIT)
                {
                    ckx.IsEnabled = false;
                }
                ckx.Checked += OnLoopChecked;
                ckx.Unchecked += OnLoopUnchecked;
                Canvas.SetLeft(ckx, 32); Canvas.SetTop(ckx, 100 + 18 * i);
                ckxs.Add(ckx);
                this.CV_Main.Children.Add(ckx);
                var device = App.IFParent.Project.PLCDevice;
            }
            root = new EPIDTreeItemCtx(Enum_EPIDTreeItemType.LoopDirectory, null);
            fin = new EPIDTreeItemCtx(Enum_EPIDTreeItemType.Finish, null);

            /* Generate views */
            items.Clear(); views.Clear();
            // Each existing item must have LoopIndex in 0 to 7, or ckxs[item.LoopIndex] throws.
            // The flag is raised around IsChecked = true, so OnLoopChecked does not create a
            // second item for the same loop.
            foreach (EPIDItem item in core.Items)
            {
                EPIDTreeLoopItem tree = new EPIDTreeLoopItem(item);
                EPIDItemView view = new EPIDItemView() { Core = item, Visibility = Visibility.Collapsed };
                EPIDLoopCheckBox ckx = ckxs[item.LoopIndex];

                items.Add(tree); views.Add(view);
                isignoreloopchecking = true;
                ckx.Core = item;
                ckx.IsChecked = true;
                item.PropertyChanged += OnItemPropertyChanged;
                isignoreloopchecking = false;
            }

            // The tree is frozen during the bulk rebuild. Each loop's Items[0] goes under root and
            // the rest of its pages under Items[0]. Selecting root fires
            // UI_Tree_SelectedItemChanged, which shows CV_Main and sets the buttons.
            this.UI_Tree.IsFreezed = true;
            this.UI_Tree.ClearAll();
            this.UI_Tree.Add(null, root);
            this.UI_Tree.Add(null, fin);
            foreach (EPIDTreeLoopItem item in items)
            {
                this.UI_Tree.Add(root, item.Items[0]);
                for (int i = 1; i < item.Items.Count(); i++)
                {
                    this.UI_Tree.Add(item.Items[0], item.Items[i]);
                }
            }
            this.UI_Tree.SelectedItem = root;
            this.UI_Tree.IsFreezed = false;
            // Every view occupies row 0, column 1 of GD_Main. They overlap, and
            // UI_Tree_SelectedItemChanged keeps only the selected loop's view visible.
            foreach (EPIDItemView item in views)
            {
                Grid.SetRow(item, 0);
                Grid.SetColumn(item, 1);
                this.GD_Main.Children.Add(item);
            }

            // Outside edit mode the dialog asks the value manager to read with
            // Attribute_ViewReset. CoreUninstall issues the matching Attribute_ViewClear read.
            if (core.LadderMode != LadderModes.LD_EDIT)
            {
                core.ValueManager.AsyncRead(core, EPIDModel.Attribute_ViewReset);
            }
        }

        /// <summary>
        /// Detaches item handlers and checkbox handlers, removes the boxes from CV_Main, and clears
        /// items, ckxs and the tree.
        /// </summary>
        protected void CoreUninstall(EPIDModel core)
        {
            if (core.LadderMode != LadderModes.LD_EDIT)
            {
                core.ValueManager.AsyncRead(core, EPIDModel.Attribute_ViewClear);
            }
            foreach (EPIDItem item in core.Items)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
            foreach (EPIDLoopCheckBox ckx in ckxs)
            {
                ckx.Core = null;
                ckx.Checked -= OnLoopChecked;
                ckx.Unchecked -= OnLoopUnchecked;
                this.CV_Main.Children.Remove(ckx);
            }
            items.Clear();
            ckxs.Clear();
            this.UI_Tree.ClearAll();
            root = null; fin = null;
        }

        /// <summary>
        /// With no tree node selected, both navigation buttons are off. On the root node only Next
        /// is on, on the finish node only Prev is on, and on loop pages both are on. The other four
        /// buttons are always enabled here.
        /// </summary>
        protected void UpdateButtonEnable()
        {
            if(!(UI_Tree.SelectedItem is EPIDTreeItemCtx))
            {
                BN_Prev.IsEnabled = false;
                BN_Next.IsEnabled = false;
            }
            else
            {
                var cur = (EPIDTreeItemCtx)(UI_Tree.SelectedItem);
                BN_Prev.IsEnabled = cur.E != Enum_EPIDTreeItemType.LoopDirectory;
                BN_Next.IsEnabled = cur.E != Enum_EPIDTreeItemType.Finish;
            }
            BN_LoadPLC.IsEnabled = true;
            BN_SavePLC.IsEnabled = true;
            BN_Yes.IsEnabled = true;
            BN_No.IsEnabled = true;
            return;
        }

        /// <summary>
        /// Only the first item is used. It yields five operands: K plus the loop index, D plus
        /// ArgStart, D plus Target, D plus Measure, and Output unchanged. For example, LoopIndex 2
        /// and ArgStart 100 give "K2" and "D100" as the first two.
        /// </summary>
        protected void ParseCore()
        {
            EPIDItem item = Core.Items.FirstOrDefault();
            if(item != null)
            {
                Core.Parse(new string[] 
                {
                        string.Format("K{0}", item.LoopIndex),
                        string.Format("D{0}", item.ArgStart),
                        string.Format("D{0}", item.Target),
                        string.Format("D{0}", item.Measure),
                        string.Format(item.Output)
                }, true, false);
            }
            return;
        }

        public event RoutedEventHandler Yes, No;

        /// <summary>
        /// Creates an item named after the box ID, for example "Loop 5" for ID 5. It links that
        /// item to the box, appends it to Core.Items, items and views together, and adds its pages
        /// to the tree. Selecting the new Base page then shows its view.
        /// </summary>
        private void OnLoopChecked(object sender, RoutedEventArgs e)
        {
            if (isignoreloopchecking) return;
            if (Core == null || !(sender is EPIDLoopCheckBox))
            {
                return;
            }
            EPIDLoopCheckBox ckx = ((EPIDLoopCheckBox)sender);
            EPIDItem item = new EPIDItem(Core) { LoopIndex = ckx.ID, Name = string.Format("Loop {0}", ckx.ID) };
            EPIDTreeLoopItem tree = new EPIDTreeLoopItem(item);
            EPIDItemView view = new EPIDItemView() { Core = item };
            ckx.Core = item;
            item.PropertyChanged += OnItemPropertyChanged;
            Core.Items.Add(item);
            items.Add(tree); views.Add(view);
            Grid.SetRow(view, 0);
            Grid.SetColumn(view, 1);
            this.GD_Main.Children.Add(view);

            this.UI_Tree.IsFreezed = true;
            this.UI_Tree.Add(root, tree.Items[0]);
            for (int i = 1; i < tree.Items.Count(); i++)
            {
                this.UI_Tree.Add(tree.Items[0], tree.Items[i]);
            }
            this.UI_Tree.SelectedItem = tree.Items[0];
            this.UI_Tree.IsFreezed = false;

            return;
        }

        /// <summary>
        /// If the user declines, the box is re-checked with the flag raised so OnLoopChecked does
        /// not add a new item. The index comes from Core.Items and is reused for items and views,
        /// which relies on the three lists being aligned.
        /// </summary>
        private void OnLoopUnchecked(object sender, RoutedEventArgs e)
        {
            if (isignoreloopchecking) return;
            if (Core == null || !(sender is EPIDLoopCheckBox))
            {
                return;
            }
            EPIDLoopCheckBox ckx = ((EPIDLoopCheckBox)sender);
            if (App.IFParent.ShowWarning("回路中的所有数据即将丢失，是否要继续操作？") != LocalizedMessageResult.Yes)
            {
                isignoreloopchecking = true;
                ckx.IsChecked = true;
                isignoreloopchecking = false;
                return;
            }
            EPIDItem core = ckx.Core;
            int index = Core.Items.IndexOf(core);
            EPIDTreeLoopItem tree = items[index];
            EPIDItemView view = views[index];
            Core.Items.RemoveAt(index);
            items.RemoveAt(index); views.RemoveAt(index);
            this.GD_Main.Children.Remove(view);
            this.UI_Tree.Remove(tree.Items[0]);
            core.Dispose();
            tree.Dispose();

            return;
        }

        /// <summary>
        /// When an item's LoopIndex changes, its box is unlinked and unchecked, and the box for the
        /// new index is linked and checked. The flag keeps those IsChecked changes from prompting
        /// or creating items, and it also stops re-entry from the same event.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is EPIDItem))
            {
                return;
            }
            EPIDItem item = (EPIDItem)sender;
            if (e.PropertyName.Equals("LoopIndex"))
            {
                if (isignoreloopchecking) return;
                isignoreloopchecking = true;
                EPIDLoopCheckBox old = ckxs.FirstOrDefault(_ckx => _ckx.Core == item);
                if (old != null)
                {
                    old.Core = null;
                    old.IsChecked = false;
                }
                EPIDLoopCheckBox ckx = ckxs[item.LoopIndex];
                if (ckx != null)
                {
                    ckx.Core = item;
                    ckx.IsChecked = true;
                }
                isignoreloopchecking = false;
            }
            return;
        }

        /// <summary>
        /// Pages inside a loop step back one index in the loop's tree: Items[1] to [0], and so on
        /// up to Items[4] to [3]. From Finish it goes to the last page of the last loop, or to root
        /// when there are no loops.
        /// </summary>
        private void BN_Prev_Click(object sender, RoutedEventArgs e)
        {
            if(!(UI_Tree.SelectedItem is EPIDTreeItemCtx))
            {
                return;
            }
            EPIDTreeItemCtx cur = (EPIDTreeItemCtx)(UI_Tree.SelectedItem);
            switch (cur.E)
            {
                case Enum_EPIDTreeItemType.Finish:
                    UI_Tree.SelectedItem = Core.Items.LastOrDefault()?.Tree?.Items?.LastOrDefault() ?? root;
                    return;
                case Enum_EPIDTreeItemType.Base:
                    int index = Core.Items.IndexOf(cur.Core);
                    // From a loop's first page, go to the last page of the previous loop, or to
                    // root when this is the first loop.
                    UI_Tree.SelectedItem = index > 0 ? Core.Items[index - 1].Tree.Items[4] : root;
                    return;
                case Enum_EPIDTreeItemType.Argument:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[0];
                    return;
                case Enum_EPIDTreeItemType.Round:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[1];
                    return;
                case Enum_EPIDTreeItemType.Self:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[2];
                    return;
                case Enum_EPIDTreeItemType.ArgStart:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[3];
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Pages step forward through Items[0] to Items[4]. From ArgStart it moves to the next
        /// loop's first page or to fin. For example, with two loops, loop 0 gives 0 + 1 &lt; 2, so
        /// loop 1's Items[0]; loop 1 gives 2 &lt; 2, false, so fin.
        /// </summary>
        private void BN_Next_Click(object sender, RoutedEventArgs e)
        {
            if (!(UI_Tree.SelectedItem is EPIDTreeItemCtx))
            {
                return;
            }
            EPIDTreeItemCtx cur = (EPIDTreeItemCtx)(UI_Tree.SelectedItem);
            switch (cur.E)
            {
                case Enum_EPIDTreeItemType.LoopDirectory:
                    // With no loops, Next stays on the root page and shows a prompt.
                    if (Core.Items.Count() == 0)
                    {
                        App.IFParent.ShowInfo("请设置回路！");
                        return;
                    }
                    UI_Tree.SelectedItem = Core.Items.FirstOrDefault()?.Tree?.Items?.FirstOrDefault() ?? fin;
                    return;
                case Enum_EPIDTreeItemType.Base:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[1];
                    return;
                case Enum_EPIDTreeItemType.Argument:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[2];
                    return;
                case Enum_EPIDTreeItemType.Round:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[3];
                    return;
                case Enum_EPIDTreeItemType.Self:
                    UI_Tree.SelectedItem = cur.Core.Tree.Items[4];
                    return;
                case Enum_EPIDTreeItemType.ArgStart:
                    {
                        int index = Core.Items.IndexOf(cur.Core);
                        UI_Tree.SelectedItem = index + 1 < Core.Items.Count() ? Core.Items[index + 1].Tree.Items[0] : fin;
                    }
                    return;
                case Enum_EPIDTreeItemType.Finish:
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Reading from the PLC is allowed only in LD_MONITOR mode. Otherwise an info message is
        /// shown and nothing is read.
        /// </summary>
        private void BN_LoadPLC_Click(object sender, RoutedEventArgs e)
        {
            if (Core.LadderMode != LadderModes.LD_MONITOR)
            {
                Core.IFParent.ShowInfo("该功能仅在监视模式下有效。");
                return;
            }
            Core.ValueManager.AsyncRead(Core);
        }

        /// <summary>
        /// Writing to the PLC is allowed only in LD_MONITOR mode, as with loading.
        /// </summary>
        private void BN_SavePLC_Click(object sender, RoutedEventArgs e)
        {
            if (Core.LadderMode != LadderModes.LD_MONITOR)
            {
                Core.IFParent.ShowInfo("该功能仅在监视模式下有效。");
                return;
            }
            Core.ValueManager.AsyncWrite(Core);
        }

        /// <summary>
        /// If ParseBack throws ValueParseException, the error is shown and Yes is not raised, so
        /// the dialog stays open for correction.
        /// </summary>
        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Core.ParseBack();
                Yes?.Invoke(this, e);
            }
            catch (ValueParseException exp)
            {
                Core.IFParent.ShowError(exp.Message);
            }
            return;
        }

        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            No?.Invoke(this, e);
        }

        /// <summary>
        /// The old node's panel is hidden before the new one is shown. All pages of one loop share
        /// a single view, so moving between them hides and re-shows that view and only changes its
        /// Show mode. UpdateButtonEnable runs after every change.
        /// </summary>
        private void UI_Tree_SelectedItemChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is EPIDTreeItemCtx)
            {
                EPIDTreeItemCtx item = (EPIDTreeItemCtx)e.OldValue;
                if (item.E == Enum_EPIDTreeItemType.LoopDirectory)
                {
                    CV_Main.Visibility = Visibility.Collapsed;
                }
                else if (item.E == Enum_EPIDTreeItemType.Finish)
                {
                    CV_Fin.Visibility = Visibility.Collapsed;
                }
                else if (item.Core != null)
                {
                    item.Core.View.Visibility = Visibility.Collapsed;
                }
            }
            if (e.NewValue is EPIDTreeItemCtx)
            {
                EPIDTreeItemCtx item = (EPIDTreeItemCtx)e.NewValue;
                if (item.E == Enum_EPIDTreeItemType.LoopDirectory)
                {
                    CV_Main.Visibility = Visibility.Visible;
                }
                else if (item.E == Enum_EPIDTreeItemType.Finish)
                {
                    CV_Fin.Visibility = Visibility.Visible;
                }
                else if (item.Core != null)
                {
                    item.Core.View.Visibility = Visibility.Visible;
                }
                // Each loop page type picks the matching section of the shared view.
                if (item.Core != null)
                {
                    switch (item.E)
                    {
                        case Enum_EPIDTreeItemType.Base:
                            item.Core.View.Show = Enum_EPIDItemShow.Base;
                            break;
                        case Enum_EPIDTreeItemType.Argument:
                            item.Core.View.Show = Enum_EPIDItemShow.Argument;
                            break;
                        case Enum_EPIDTreeItemType.Round:
                            item.Core.View.Show = Enum_EPIDItemShow.Round;
                            break;
                        case Enum_EPIDTreeItemType.Self:
                            item.Core.View.Show = Enum_EPIDItemShow.Self;
                            break;
                        case Enum_EPIDTreeItemType.ArgStart:
                            item.Core.View.Show = Enum_EPIDItemShow.ArgStart;
                            break;
                    }
                }
            }
            UpdateButtonEnable();
        }
    }
}
