using System.Windows;
using System.Windows.Media;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The insert caret: a line over the top of the row it is placed in, where networks go in.
    /// </summary>
    public class FBDViewInsert : FrameworkElement
    {
        public static Pen CaretPen = new Pen(Brushes.Red, 2.0);

        private FBDViewRowCore row;

        public FBDViewInsert(FBDViewRowCore _row)
        {
            row = _row;
            IsHitTestVisible = false;
        }

        public FBDViewRowCore Row { get { return row; } }

        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            double width = row?.Parent?.ActualWidth ?? 0;
            ctx.DrawLine(CaretPen, new Point(FBDUnitViewModel.LeftWidth, 0), new Point(width, 0));
        }
    }
}
