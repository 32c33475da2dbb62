/*
 * Connects this virtualizing panel to the enclosing TextLineDiagramViewModel when loaded, and
 * detaches it when unloaded. On attach it restores the scroll offsets kept in the view model's
 * Core, so a reloaded panel opens at the stored position.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Models
{
    public class TextLineDiagramItemPanel : VirtualizingStackPanel
    {
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement f = this;
            while (f != null)
            {
                if (f is TextLineDiagramViewModel)
                {
                    parent = (TextLineDiagramViewModel)f;
                    parent.ItemPanel = this;
                    // Without a Core there are no stored offsets, so the panel stays registered
                    // but keeps its current scroll position.
                    if (parent.Core == null) break;
                    SetHorizontalOffset(parent.Core.HorizontalOffset);
                    SetVerticalOffset(parent.Core.VerticalOffset);
                    break;
                }
                if (f.Parent is FrameworkElement) f = (FrameworkElement)f.Parent;
                else if (f.TemplatedParent is FrameworkElement) f = (FrameworkElement)f.TemplatedParent;
                else break;
            }
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaches only when the remembered view model has a Core; otherwise both the
            // registration and the parent reference are kept.
            if (parent?.Core == null) return;
            parent.ItemPanel = null;
            parent = null;
        }

        private TextLineDiagramViewModel parent;
        public TextLineDiagramItemPanel()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }
    }
}
