/*
 * Virtualizing stack panels that, once loaded, find their enclosing FBDDiagramViewModel and
 * register as its vertical or horizontal panel. On registering they restore the scroll offset from
 * the diagram's text box row or column. While registered, each viewport offset or size change
 * calls the diagram's scroll handler for that axis. Unloading removes the registration.
 * ScrollIntoCenter scrolls so a given position sits in the middle of the viewport.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Models
{
    public class FBDVirtualizingStackPanel : VirtualizingStackPanel
    {
        protected FBDDiagramViewModel parent = null;
        public FBDVirtualizingStackPanel() : base()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }
        /// <summary>
        /// Walks up logical parents, falling back to the templated parent, until an
        /// FBDDiagramViewModel is found or the chain ends. If none is found, parent stays null and
        /// no scroll notifications are sent.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement p = this;
            while(p != null)
            {
                if (p is FBDDiagramViewModel)
                {
                    parent = p as FBDDiagramViewModel;
                    if (this is FBDVerticalStackPanel)
                    {
                        parent.VPanel = this as FBDVerticalStackPanel;
                        if (parent.TextBoxCore?.Row != null)
                        {
                            var row0 = parent.TextBoxCore.Row;
                            // Matching by Type, Network, Row and BID finds the matching entry in
                            // RowItems even when it is not the same object as the stored row.
                            var row = parent.RowItems.FirstOrDefault(r => r.Type == row0.Type && r.Network == row0.Network && r.Row == row0.Row && r.BID == row0.BID);
                            if (row != null)
                            {
                                // The row ID minus YOffset is used directly as the offset, and
                                // Math.Max keeps it non-negative; for example, ID 3 with YOffset 5
                                // gives 0.
                                SetVerticalOffset(Math.Max(0, (row.ID - parent.TextBoxCore.YOffset)));
                            }
                        }
                    }
                    if (this is FBDHorizontalStackPanel)
                    {
                        parent.HPanel = this as FBDHorizontalStackPanel;
                        if (parent.TextBoxCore?.Column != null)
                        {
                            var core = parent.TextBoxCore.Column;
                            SetHorizontalOffset(Math.Max(0, (core.ID - parent.TextBoxCore.XOffset)));
                        }
                    }
                    break;
                }
                if (p.Parent is FrameworkElement)
                {
                    p = p.Parent as FrameworkElement;
                }
                else if (p.TemplatedParent is FrameworkElement)
                {
                    p = p.TemplatedParent as FrameworkElement;
                }
                else
                {
                    p = null;
                }
            }
        }
        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (parent != null)
            {
                if (this is FBDHorizontalStackPanel)
                {
                    parent.HPanel = null;
                }
                if (this is FBDVerticalStackPanel)
                {
                    parent.VPanel = null;
                }
            }
            // parent is cleared on every unload, so a panel that is loaded again searches the tree
            // afresh.
            parent = null;
        }
    }

    public class FBDHorizontalStackPanel : FBDVirtualizingStackPanel
    {
        public FBDHorizontalStackPanel() : base()
        {
            Orientation = Orientation.Horizontal;
        }
        protected override void OnViewportOffsetChanged(Vector oldViewportOffset, Vector newViewportOffset)
        {
            base.OnViewportOffsetChanged(oldViewportOffset, newViewportOffset);
            if (parent != null)
                parent.InvokeHorizontalScroll();
        }
        protected override void OnViewportSizeChanged(Size oldViewportSize, Size newViewportSize)
        {
            base.OnViewportSizeChanged(oldViewportSize, newViewportSize);
            if (parent != null)
                parent.InvokeHorizontalScroll();
        }
        public void ScrollIntoCenter(int x)
        {
            // For example, x = 500 with a 300-wide viewport gives 500 - 150 = 350, and any x less
            // than half a viewport from the start clamps to 0.
            int pos = x - (int)(ViewportWidth / 2);
            pos = Math.Max(pos, 0);
            SetHorizontalOffset(pos);
        }
    }

    public class FBDVerticalStackPanel : FBDVirtualizingStackPanel
    {
        public FBDVerticalStackPanel() : base()
        {
            Orientation = Orientation.Vertical;
        }
        protected override void OnViewportOffsetChanged(Vector oldViewportOffset, Vector newViewportOffset)
        {
            base.OnViewportOffsetChanged(oldViewportOffset, newViewportOffset);
            if (parent != null)
                parent.InvokeVerticalScroll();
        }
        protected override void OnViewportSizeChanged(Size oldViewportSize, Size newViewportSize)
        {
            base.OnViewportSizeChanged(oldViewportSize, newViewportSize);
            if (parent != null)
                parent.InvokeVerticalScroll();
        }
        public void ScrollIntoCenter(int y)
        {
            int pos = y - (int)(ViewportHeight / 2);
            pos = Math.Max(pos, 0);
            SetVerticalOffset(pos);
        }
    }
}
