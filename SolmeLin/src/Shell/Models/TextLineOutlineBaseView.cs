/*
 * Panel that hosts a single TextLineOutlineBaseDrawer as both its logical and visual child and
 * sizes itself to one full ladder row. Whenever its DataContext changes, it resizes from the
 * drawer's static metrics and redraws, so a reused container shows the new row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;

namespace SolmeLin.Shell.Models
{
    public class TextLineOutlineBaseView : Panel
    {
        private TextLineOutlineBaseDrawer drawer;
        public TextLineOutlineBaseView()
        {
            drawer = new TextLineOutlineBaseDrawer(this);
            AddLogicalChild(drawer);
            AddVisualChild(drawer);
            Width = TextLineOutlineBaseDrawer.AllWidth;
            Height = TextLineOutlineBaseDrawer.Height;
        }

        public TextLineOutlineBaseDrawer Drawer { get { return drawer; } }
        public TextLineOutlineBaseInfo Info
        {
            get
            {
                if (!(DataContext is TextLineOutlineBaseInfo)) return null;
                else return (TextLineOutlineBaseInfo)DataContext;
            }
        }
        protected override int VisualChildrenCount
        {
            get
            {
                if (drawer == null) return 0;
                else return 1;
            }
        }
        /// <summary>
        /// Only one child exists, so the index is ignored.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return drawer;
        }

        public void Update()
        {
            // Size is reapplied on every update because it is computed from LadderXCapacity and
            // the measured sample text rather than being fixed at construction.
            Width = TextLineOutlineBaseDrawer.AllWidth;
            Height = TextLineOutlineBaseDrawer.Height;
            if (drawer != null) drawer.Update();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == DataContextProperty) Update();
        }
    }
}
