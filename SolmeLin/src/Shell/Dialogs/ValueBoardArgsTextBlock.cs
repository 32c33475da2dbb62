/*
 * Finds the nearest ValueBoard among its logical parents once loaded, and redraws whenever that
 * board reports a change to ArgID. The handler is attached on Loaded and detached on Unloaded, so
 * the board holds no handler to an unloaded control. OnRender only calls the base, so each redraw
 * draws nothing beyond the base control.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    public class ValueBoardArgsTextBlock : UserControl
    {
        private ValueBoard parent;
        public ValueBoardArgsTextBlock()
        {
            parent = null;
            Loaded += OnLoaded;
            Unloaded += OnUnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Walks up the Parent chain and stops at the first ValueBoard. It also stops at a
            // parent that is not a FrameworkElement, which is checked before the cast so the cast
            // never yields null.
            for (DependencyObject d = Parent; d != null; d = (d as FrameworkElement).Parent)
            {
                if (d is ValueBoard)
                {
                    parent = d as ValueBoard;
                    parent.PropertyChanged += OnParentPropertyChanged;
                    // Redraws once straight away so the first render reflects the board that was
                    // found.
                    InvalidateVisual();
                    break;
                }
                else if (!(d is FrameworkElement))
                    break;
            }
        }

        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            if (parent != null)
                parent.PropertyChanged -= OnParentPropertyChanged;
            parent = null;
        }

        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "ArgID")
            {
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
    }
}
