/*
 * A WPF panel holds an ordered stack of drawer visuals for one text-line view and registers each
 * as its logical and visual child. Update methods refresh either every drawer or only those of one
 * kind, so callers can redraw selection, breakpoints, comments or a single property column without
 * repainting the rest. Drawers are returned as visual children in list order, so later ones render
 * above earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// 编辑区域控件
    /// </summary>
    public class TextLineBaseContainer : Panel
    {
        public TextLineBaseContainer(TextLineBaseView _parent)
        {
            parent = _parent;
            drawers = new List<TextLineBaseDrawer>();
            // The order of adding sets the drawing order: the framework drawer lies at the bottom
            // and the comment drawer, added last, on top.
            drawers.Add(new TextLineFrameworkDrawer(parent));                 
            drawers.Add(new TextLineBreakpointDrawer(parent));              
            drawers.Add(new TextLineSelectAreaDrawer(parent));          
            // Eighteen property drawers get columns 0 to 17, the keys UpdateProperty searches by.
            for (int i = 0; i < 18; i++)
            {
                drawers.Add(new TextLinePropertyDrawer(parent, i));
            }
            drawers.Add(new TextLineBaseDrawer(parent));            
            drawers.Add(new TextLineSelectRectDrawer(parent));              
            drawers.Add(new TextLineCommentDrawer(parent));			   
            foreach (var drawer in drawers)
            {
                AddLogicalChild(drawer);
                AddVisualChild(drawer);
            }
            // With hit testing off, the panel and its drawers take no mouse input.
            IsHitTestVisible = false;
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.LowQuality);
            foreach (TextLineBaseDrawer drawer in drawers)
            {                
                RenderOptions.SetBitmapScalingMode(drawer, BitmapScalingMode.LowQuality);
            }
        }

        TextLineBaseView parent;
        public TextLineBaseView ViewParent { get { return parent; } }
        public IList<TextLineBaseDrawer> Drawers { get { return drawers; } }        
        List<TextLineBaseDrawer> drawers;

        protected override int VisualChildrenCount
        {
            get
            {
                // Returns 0 while the list does not yet exist.
                if (drawers == null)
                    return 0;
                return drawers.Count();
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            // WPF asks only for indexes below VisualChildrenCount, so the index stays within the
            // list.
            return drawers[index];
        }

        public void Update()
        {
            foreach (TextLineBaseDrawer dw in drawers)
                dw.Update();
        }

        public void UpdateSelect()
        {                                  
            foreach (TextLineBaseDrawer dw in drawers)
            {
                if (dw is TextLineSelectRectDrawer)
                    dw.Update();
                if (dw is TextLineSelectAreaDrawer)
                    dw.Update();
            }
        }

        public void UpdateBreakpoint()
        {                    
            foreach (TextLineBaseDrawer dw in drawers)            
                if (dw is TextLineBreakpointDrawer)
                    dw.Update();            
        }

        public void UpdateComment()
        {
            foreach (TextLineBaseDrawer dw in drawers)
                if (dw is TextLineCommentDrawer)
                    dw.Update();
        }

        public void UpdateProperty(int column)
        {
            // A column with no drawer, such as 18, updates nothing here, yet the breakpoint drawer
            // below is still refreshed.
            drawers.FirstOrDefault(dw => (dw is TextLinePropertyDrawer) && ((TextLinePropertyDrawer)dw).Column == column)?.Update();
            UpdateBreakpoint();
        }
    }
}
