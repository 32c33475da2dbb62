/*
 * Builds a context menu whose clipboard items run WPF routed commands, and whose row and column
 * items sit under two insert submenus with their labels taken from localized resources.
 * OnMenuItemClicked turns clicks on row and column items into SFCEditEventArgs and raises them
 * through Post. UpdateButtonEnable turns those items on only while the parent view model is in
 * edit mode. Headers are rebuilt whenever the facade raises LanguageChanged, and Dispose detaches
 * that subscription and clears the parent.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Right-click menu with clipboard commands and row and column insert or delete; only row and
    /// column actions are raised through Post.
    /// </summary>
    public class SFCEditMenu : ContextMenu, IDisposable
    {
        /// <summary>
        /// These five items take their action and enabled state from the routed commands set in the
        /// constructor; miSelectAll gets a header and a command like the others but is not placed
        /// in Items.
        /// </summary>
        private MenuItem miCut;
        private MenuItem miCopy;
        private MenuItem miPaste;
        private MenuItem miDelete;
        private MenuItem miSelectAll;

        /// <summary>
        /// miRowInsert only opens a submenu holding the three insert-position items; in the
        /// constructor only those children and miRowDelete get a Click handler, so they are the row
        /// items that can raise Post.
        /// </summary>
        private MenuItem miRowInsert;
        private MenuItem miRowIBefore;
        private MenuItem miRowIAfter;
        private MenuItem miRowIEnd;
        private MenuItem miRowDelete;

        /// <summary>
        /// Same layout as the row group: miColInsert hosts the three position items, and they and
        /// miColDelete are the column items that can raise Post.
        /// </summary>
        private MenuItem miColInsert;
        private MenuItem miColIBefore;
        private MenuItem miColIAfter;
        private MenuItem miColIEnd;
        private MenuItem miColDelete;
        /// <summary>
        /// Set once by the constructor and cleared by Dispose; UpdateButtonEnable reads it through
        /// Parent.
        /// </summary>
        private SFCLadderViewModel parent;
        /// <summary>
        /// This property hides FrameworkElement.Parent, so inside this class Parent means the view
        /// model, not the logical parent element.
        /// </summary>
        public SFCLadderViewModel Parent
        {
            get { return parent; }
        }
        /// <summary>
        /// Read from Utility.App on every access rather than cached. The handler that Dispose
        /// removes is only detached if this returns the same facade the constructor subscribed to.
        /// </summary>
        public IInteractionFacade IFParent
        {
            get
            {
                return Utility.App.IFParent;
            }
        }

        /// <summary>
        /// The empty delegate lets Post be raised with no subscribers and no null check.
        /// </summary>
        public event SFCEditEventHandler Post = delegate { };

        /// <summary>
        /// FindResource throws if ContextMenuStyle cannot be found from this element's resources or
        /// the application's, so the style must be defined before any menu is built.
        /// </summary>
        public SFCEditMenu(SFCLadderViewModel _parent)
        {
            // 设置控件样式
            this.Style = (Style)(FindResource("ContextMenuStyle"));
            // The handler is removed in Dispose; without that call the shared facade keeps this
            // menu alive.
            IFParent.LanguageChanged += ResourceExtension_ResourceLanguageChanged;
            parent = _parent;
            miCut = new MenuItem();
            miCopy = new MenuItem();
            miPaste = new MenuItem();
            miDelete = new MenuItem();
            miSelectAll = new MenuItem();

            miRowInsert = new MenuItem();
            miRowIBefore = new MenuItem();
            miRowIAfter = new MenuItem();
            miRowIEnd = new MenuItem();
            miRowDelete = new MenuItem();

            miColInsert = new MenuItem();
            miColIBefore = new MenuItem();
            miColIAfter = new MenuItem();
            miColIEnd = new MenuItem();
            miColDelete = new MenuItem();
                        
            // The position items are attached as children of the two insert parents, so they
            // appear as submenus, not as top-level entries.
            miRowInsert.Items.Add(miRowIBefore);
            miRowInsert.Items.Add(miRowIAfter);
            miRowInsert.Items.Add(miRowIEnd);
            miColInsert.Items.Add(miColIBefore);
            miColInsert.Items.Add(miColIAfter);
            miColInsert.Items.Add(miColIEnd);

            // Headers are set before anything else so that a language change only needs to run
            // this method again.
            InitializeMenuItemHeader();
            // Clipboard items rely on routed commands, so their enabled state comes from the
            // command target, not from UpdateButtonEnable.
            miCut.Command = ApplicationCommands.Cut;
            miCopy.Command = ApplicationCommands.Copy;
            miPaste.Command = ApplicationCommands.Paste;
            // ApplicationCommands.Delete acts on the current command target's selection, and is
            // separate from miRowDelete and miColDelete, which go through Post.
            miDelete.Command = ApplicationCommands.Delete;
            miSelectAll.Command = ApplicationCommands.SelectAll;
            
            Image img = null;

            // Items with a matching ToolbarItems entry get their icon from the facade at 16 by 16,
            // while the insert-position items below load bitmaps from pack URIs in the
            // application's resources.
            miCut.Icon = IFParent.CreateIcon(miCut, ToolbarItems.Cut, 16, 16);
            miCopy.Icon = IFParent.CreateIcon(miCopy, ToolbarItems.Copy, 16, 16);
            miPaste.Icon = IFParent.CreateIcon(miPaste, ToolbarItems.Paste, 16, 16);
            miDelete.Icon = IFParent.CreateIcon(miDelete, ToolbarItems.Delete, 16, 16);

            img = new Image();
            miRowInsert.Icon = IFParent.CreateIcon(miRowInsert, ToolbarItems.RowInsert, 16, 16);
            miRowDelete.Icon = IFParent.CreateIcon(miRowDelete, ToolbarItems.RowDelete, 16, 16);

            img = new Image();
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Toolbar/RR1_En.png"));
            img.Width = 16;
            img.Height = 16;
            miRowIBefore.Icon = img;

            img = new Image();
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Toolbar/RR2_En.png"));
            img.Width = 16;
            img.Height = 16;
            miRowIAfter.Icon = img;

            img = new Image();
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Toolbar/RR3_En.png"));
            img.Width = 16;
            img.Height = 16;
            miRowIEnd.Icon = img;

            miColInsert.Icon = IFParent.CreateIcon(miColInsert, ToolbarItems.ColInsert, 16, 16);
            miColDelete.Icon = IFParent.CreateIcon(miColDelete, ToolbarItems.ColDelete, 16, 16);

            img = new Image();
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Toolbar/CC1_En.png"));
            img.Width = 16;
            img.Height = 16;
            miColIBefore.Icon = img;

            img = new Image();
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Image/Toolbar/CC2_En.png"));
            img.Width = 16;
            img.Height = 16;
            miColIAfter.Icon = img;

            // Every leaf item is wired to the same handler, which tells the items apart by
            // reference comparison of the sender.
            miCut.Click += new RoutedEventHandler(OnMenuItemClicked);
            miCopy.Click += new RoutedEventHandler(OnMenuItemClicked);
            miPaste.Click += new RoutedEventHandler(OnMenuItemClicked);
            miDelete.Click += new RoutedEventHandler(OnMenuItemClicked);

            miRowIBefore.Click += new RoutedEventHandler(OnMenuItemClicked);
            miRowIAfter.Click += new RoutedEventHandler(OnMenuItemClicked);
            miRowIEnd.Click += new RoutedEventHandler(OnMenuItemClicked);
            miRowDelete.Click += new RoutedEventHandler(OnMenuItemClicked);

            miColIBefore.Click += new RoutedEventHandler(OnMenuItemClicked);
            miColIAfter.Click += new RoutedEventHandler(OnMenuItemClicked);
            miColIEnd.Click += new RoutedEventHandler(OnMenuItemClicked);
            miColDelete.Click += new RoutedEventHandler(OnMenuItemClicked);


            // Select all and the end-insert column icon are built but never added to the menu
            // here.
            Items.Add(miCut);
            Items.Add(miCopy);
            Items.Add(miPaste);
            Items.Add(miDelete);
            Items.Add(miRowInsert);
            Items.Add(miRowDelete);
            Items.Add(miColInsert);
            Items.Add(miColDelete);
        }

        /// <summary>
        /// Reads the strings for the current culture from Properties.Resources on each call, so
        /// running it again relabels all fifteen items in place. The row and column position items
        /// share the same three strings.
        /// </summary>
        private void InitializeMenuItemHeader()
        {
            miCut.Header = Properties.Resources.SFC_Cut;
            miCopy.Header = Properties.Resources.SFC_Copy;
            miPaste.Header = Properties.Resources.SFC_Paste;
            miDelete.Header = Properties.Resources.SFC_Delete;
            miSelectAll.Header = Properties.Resources.SFC_SelectAll;
            miRowInsert.Header = Properties.Resources.MainWindow_Row_Insert;
            miRowIBefore.Header = Properties.Resources.LadderNetwork_Insert_before;
            miRowIAfter.Header = Properties.Resources.LadderNetwork_Insert_After;
            miRowIEnd.Header = Properties.Resources.LadderNetwork_Insert_End;
            miRowDelete.Header = Properties.Resources.MainWindow_Row_Delete;
            miColInsert.Header = Properties.Resources.MainWindow_Column_Insert;
            miColIBefore.Header = Properties.Resources.LadderNetwork_Insert_before;
            miColIAfter.Header = Properties.Resources.LadderNetwork_Insert_After;
            miColIEnd.Header = Properties.Resources.LadderNetwork_Insert_End;
            miColDelete.Header = Properties.Resources.MainWindow_Column_Delete;
        }

        /// <summary>
        /// Unhooking uses new delegates to the same method, which removes them because delegate
        /// equality compares target and method.
        /// </summary>
        public void Dispose()
        {
            IFParent.LanguageChanged -= ResourceExtension_ResourceLanguageChanged;
            parent = null;

            miCut.Click -= new RoutedEventHandler(OnMenuItemClicked);
            miCopy.Click -= new RoutedEventHandler(OnMenuItemClicked);
            miPaste.Click -= new RoutedEventHandler(OnMenuItemClicked);
            miDelete.Click -= new RoutedEventHandler(OnMenuItemClicked);
            miSelectAll.Click -= new RoutedEventHandler(OnMenuItemClicked);

            miRowInsert.Click -= new RoutedEventHandler(OnMenuItemClicked);
            miRowDelete.Click -= new RoutedEventHandler(OnMenuItemClicked);

            miColInsert.Click -= new RoutedEventHandler(OnMenuItemClicked);
            miColDelete.Click -= new RoutedEventHandler(OnMenuItemClicked);
        }

        /// <summary>
        /// 更新编辑按钮的有效性。
        /// </summary>
        public void UpdateButtonEnable()
        {
            // A null Parent compares unequal to Edit, so every row and column item is disabled
            // after Dispose.
            bool IsActive = Parent?.LadderMode == SFCLadderViewModel.LadderModes.Edit;
            // Only row and column items are set here; the clipboard items keep following their
            // commands' CanExecute.
            miRowInsert.IsEnabled = IsActive;
            miRowIBefore.IsEnabled = IsActive;
            miRowIAfter.IsEnabled = IsActive;
            miRowIEnd.IsEnabled = IsActive;
            miRowDelete.IsEnabled = IsActive;
            miColInsert.IsEnabled = IsActive;
            miColIBefore.IsEnabled = IsActive;
            miColIAfter.IsEnabled = IsActive;
            miColIEnd.IsEnabled = IsActive;
            miColDelete.IsEnabled = IsActive;
        }

        /// <summary>
        /// Clipboard clicks reach here too but match no branch; their work is done by the bound
        /// commands.
        /// </summary>
        private void OnMenuItemClicked(object sender, RoutedEventArgs e)
        {
            // The checks are separate if statements rather than else-if, but a sender can equal at
            // most one field, so a click raises Post at most once. Example: a click on miColIEnd
            // fails every check except the one for miColIEnd and raises ColInsertEnd.
            if (sender == miRowIBefore)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.RowInsertBefore));
            if (sender == miRowIAfter)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.RowInsertAfter));
            if (sender == miRowIEnd)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.RowInsertEnd));
            if (sender == miRowDelete)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.RowDelete));

            if (sender == miColIBefore)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.ColInsertBefore));
            if (sender == miColIAfter)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.ColInsertAfter));
            if (sender == miColIEnd)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.ColInsertEnd));
            if (sender == miColDelete)
                Post(this, new SFCEditEventArgs(SFCEditEventArgs.Events.ColDelete));
        }

        /// <summary>
        /// Runs on the facade's LanguageChanged event; only the headers are refreshed, and icons
        /// stay as they were loaded.
        /// </summary>
        private void ResourceExtension_ResourceLanguageChanged(object sender, EventArgs e)
        {
            InitializeMenuItemHeader();
        }
    }
}
