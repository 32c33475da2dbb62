/*
 * Registers this canvas with the nearest enclosing TextLineDiagramViewModel once it is loaded, by
 * walking up the element tree, so the view model can reach it through HintCanvas.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Models
{
    public class TextLineDiagramHintCanvas : Canvas
    {
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement f = this;
            // Climbs logical parents first and falls back to TemplatedParent; if no view model is
            // found, the loop stops and nothing is registered.
            while (f != null)
            {
                if (f is TextLineDiagramViewModel)
                {
                    ((TextLineDiagramViewModel)f).HintCanvas = this;
                    break;
                }
                if (f.Parent is FrameworkElement) f = (FrameworkElement)f.Parent;
                else if (f.TemplatedParent is FrameworkElement) f = (FrameworkElement)f.TemplatedParent;
                else break;
            }
        }

        public TextLineDiagramHintCanvas()
        {
            Loaded += OnLoaded;
        }
    }
}
