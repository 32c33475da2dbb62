/*
 * Connects this item panel to the CompareDiagramViewModel that hosts it: on Loaded it climbs the
 * element tree to that control and registers itself as its ItemPanel, and on Unloaded it removes
 * the registration.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Models
{
    public class CompareDiagramStackPanel : VirtualizingStackPanel
    {
        private CompareDiagramViewModel parent;

        public CompareDiagramStackPanel()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement node = this;
            // The logical parent is tried before the templated parent. The walk stops without
            // registering when neither is a FrameworkElement, which leaves parent null so that
            // unloading does nothing.
            while (node != null)
            {
                if (node is CompareDiagramViewModel)
                {
                    parent = (CompareDiagramViewModel)node;
                    parent.ItemPanel = this;
                    return;
                }
                else if (node.Parent is FrameworkElement)
                    node = (FrameworkElement)node.Parent;
                else if (node.TemplatedParent is FrameworkElement)
                    node = (FrameworkElement)node.TemplatedParent;
                else
                    break;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (parent != null)
            {
                parent.ItemPanel = null;
                parent = null;
            }
        }
    }
}
