using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Dock.TreeList
{
    /// <summary>
    /// A tree of plain objects (each shown by its DataTemplate or ToString), built with Add and
    /// Remove. Nodes are expanded when added. SelectedItem is the selected object: setting it
    /// selects its node, clicking a node sets it, and every change raises SelectedItemChanged.
    /// </summary>
    public class TreeList : UserControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(TreeList),
                new PropertyMetadata(null, OnPropertyChanged_SelectedItem));

        private TreeView tree = new TreeView();
        private Dictionary<object, TreeViewItem> nodes = new Dictionary<object, TreeViewItem>();
        private bool isfreezed;

        public TreeList()
        {
            tree.SelectedItemChanged += OnTreeSelectedItemChanged;
            Content = tree;
        }

        /// <summary>
        /// Raised when SelectedItem changes, with the old and new objects.
        /// </summary>
        public event DependencyPropertyChangedEventHandler SelectedItemChanged;

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// While set, the selection moves the tree makes by itself as nodes are added and removed
        /// are ignored; clearing it selects the node of SelectedItem again.
        /// </summary>
        public bool IsFreezed
        {
            get { return isfreezed; }
            set
            {
                isfreezed = value;
                if (!isfreezed)
                    SelectNode(SelectedItem);
            }
        }

        /// <summary>
        /// Adds item under parent's node, or at the top when parent is null.
        /// </summary>
        public void Add(object parent, object item)
        {
            var node = new TreeViewItem { Header = item, IsExpanded = true };
            nodes[item] = node;
            if (parent == null)
                tree.Items.Add(node);
            else
                nodes[parent].Items.Add(node);
        }

        /// <summary>
        /// Removes item's node with everything under it; SelectedItem becomes null if it was
        /// among them.
        /// </summary>
        public void Remove(object item)
        {
            TreeViewItem node = nodes[item];
            bool selected = false;
            Forget(node, ref selected);
            if (node.Parent is TreeViewItem)
                ((TreeViewItem)node.Parent).Items.Remove(node);
            else
                tree.Items.Remove(node);
            if (selected)
                SelectedItem = null;
        }

        /// <summary>
        /// Removes every node; SelectedItem becomes null.
        /// </summary>
        public void ClearAll()
        {
            nodes.Clear();
            tree.Items.Clear();
            SelectedItem = null;
        }

        private static void OnPropertyChanged_SelectedItem(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treelist = (TreeList)d;
            treelist.SelectNode(e.NewValue);
            treelist.SelectedItemChanged?.Invoke(treelist, e);
        }

        private void SelectNode(object item)
        {
            TreeViewItem node;
            if (item != null && nodes.TryGetValue(item, out node))
                node.IsSelected = true;
            else if (tree.SelectedItem is TreeViewItem)
                ((TreeViewItem)tree.SelectedItem).IsSelected = false;
        }

        private void OnTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (isfreezed)
                return;
            var node = e.NewValue as TreeViewItem;
            if (node != null && nodes.ContainsKey(node.Header))
                SelectedItem = node.Header;
        }

        private void Forget(TreeViewItem node, ref bool selected)
        {
            nodes.Remove(node.Header);
            selected |= Equals(node.Header, SelectedItem);
            foreach (TreeViewItem child in node.Items)
                Forget(child, ref selected);
        }
    }
}
