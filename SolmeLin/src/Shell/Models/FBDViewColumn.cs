/*
 * Canvas for one diagram column that keeps a two-way link with the FBDViewColumnCore set as its
 * DataContext, so the core can reach its view, and sizes its width from
 * FBDUnitViewModel.UnitWidth.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SolmeLin.Core;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Models
{
    public class FBDViewColumn : Canvas
    {
        public FBDViewColumn() : base()
        {
            SnapsToDevicePixels = true;
            Width = FBDUnitViewModel.UnitWidth;
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The old core's View is cleared before the new one is set, so a swapped-out core no
            // longer points at this element.
            if (e.Property == DataContextProperty)
            {
                if (e.OldValue is FBDViewColumnCore)
                {
                    (e.OldValue as FBDViewColumnCore).View = null;
                }
                if (e.NewValue is FBDViewColumnCore)
                {
                    (e.NewValue as FBDViewColumnCore).View = this;
                }
                InvalidateVisual();
            }
        }
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            // Width is reapplied on each render, so a changed UnitWidth takes effect after
            // InvalidateVisual and not only at construction.
            Width = FBDUnitViewModel.UnitWidth;
        }
    }
}
