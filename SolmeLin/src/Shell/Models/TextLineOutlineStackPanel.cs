/*
 * After loading, walks up logical parents, falling back to templated parents, until it meets a
 * TextLineOutlineViewModel, then sets itself as that view model's ItemPanel; if none is found,
 * nothing is registered.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace SolmeLin.Shell.Models
{
    public class TextLineOutlineStackPanel : VirtualizingStackPanel
    {
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement f = this;
            while (f != null)
            {
                if (f is TextLineOutlineViewModel)
                {
                    ((TextLineOutlineViewModel)f).ItemPanel = this;
                    break;
                }
                if (f.Parent is FrameworkElement) f = (FrameworkElement)f.Parent;
                else if (f.TemplatedParent is FrameworkElement) f = (FrameworkElement)f.TemplatedParent;
                else break;
            }
        }

        public TextLineOutlineStackPanel()
        {
            Loaded += OnLoaded;
        }
    }
}
