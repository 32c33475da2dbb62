using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// One line of a text-line view. It takes its TextLineBaseInfo from DataContext and links
    /// itself as the info's View, draws through a TextLineBaseContainer and hands its mouse input,
    /// tagged with the column under the mouse, to the diagram view.
    /// </summary>
    public class TextLineBaseView : Panel
    {
        private TextLineBaseContainer container;
        private bool ismouseoverbriefexpand;

        public TextLineBaseView()
        {
            container = new TextLineBaseContainer(this);
            AddLogicalChild(container);
            AddVisualChild(container);
            // Only the first shown line of a row draws the row, reaching over the lines below it,
            // so nothing is clipped.
            Background = Brushes.Transparent;
            Width = TextLineBaseDrawer.All_Width;
        }

        public TextLineBaseContainer Container { get { return container; } }

        public TextLineBaseInfo Info { get { return DataContext as TextLineBaseInfo; } }

        /// <summary>
        /// The mouse is over the brief expand arrow of a network title.
        /// </summary>
        public bool IsMouseOverBriefExpand { get { return ismouseoverbriefexpand; } }

        /// <summary>
        /// The height of one line: a title line with its margin, a ladder line, or a comment line;
        /// the first and last block of a unit row carry the row's margins.
        /// </summary>
        public static double GetHeight(TextLineBaseInfo info)
        {
            if (info == null) return 0;
            bool first = info.Block == 0;
            bool last = info.Block >= info.BlockSize - 1;
            switch (info.Type)
            {
                case TextLineBaseInfo.Types.Diagram_Title:
                case TextLineBaseInfo.Types.Network_Title:
                    return (first ? TextLineBaseDrawer.Title_MarginUp + TextLineBaseDrawer.Title_TextHeight : TextLineBaseDrawer.Unit_CommentHeight)
                        + (last ? TextLineBaseDrawer.Title_MarginDown : 0);
                case TextLineBaseInfo.Types.NewNetwork:
                    return TextLineBaseDrawer.Title_MarginUp + TextLineBaseDrawer.Title_TextHeight + TextLineBaseDrawer.Title_MarginDown;
                case TextLineBaseInfo.Types.Unit:
                    return (first ? TextLineBaseDrawer.Unit_MarginUp : 0) + TextLineBaseDrawer.Unit_ValueHeight
                        + (last ? TextLineBaseDrawer.Unit_MarginDown : 0);
                case TextLineBaseInfo.Types.Comment:
                case TextLineBaseInfo.Types.CommentSp:
                    return TextLineBaseDrawer.Unit_CommentHeight;
                default:
                    return TextLineBaseDrawer.Unit_MarginUp + TextLineBaseDrawer.Unit_MarginDown;
            }
        }

        protected override int VisualChildrenCount { get { return container == null ? 0 : 1; } }

        protected override Visual GetVisualChild(int index)
        {
            return container;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            container.Measure(availableSize);
            return new Size(TextLineBaseDrawer.All_Width, GetHeight(Info));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            container.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == DataContextProperty)
            {
                // A recycled view leaves its old line before it joins the new one, so the diagram
                // view hears the removal first.
                if (e.OldValue is TextLineBaseInfo old && old.View == this) old.View = null;
                if (e.NewValue is TextLineBaseInfo info) info.View = this;
                Width = TextLineBaseDrawer.All_Width;
                Height = GetHeight(Info);
                Update();
            }
        }

        public void Update()
        {
            container.Update();
        }

        public void UpdateSelect()
        {
            container.UpdateSelect();
        }

        public void UpdateBreakpoint()
        {
            container.UpdateBreakpoint();
        }

        public void UpdateComment()
        {
            container.UpdateComment();
        }

        public void UpdateProperty(int column)
        {
            // The column is a ladder X; a line shows its own strip of LadderXCapacity columns.
            container.UpdateProperty(column % GlobalSetting.LadderXCapacity);
        }

        /// <summary>
        /// Describes where p lies on this line: the ladder X of the cell under it (the last column
        /// reaches over the wide output cell) and whether it is on an expand box.
        /// </summary>
        private TextLineColumnInfo GetColumnInfo(Point p)
        {
            TextLineBaseInfo info = Info;
            int x = -1;
            double cell = p.X - TextLineBaseDrawer.Left_Width;
            if (cell >= 0 && cell < TextLineBaseDrawer.UnitAll_Width)
            {
                int i = System.Math.Min((int)(cell / TextLineBaseDrawer.Unit_Width), GlobalSetting.LadderXCapacity - 1);
                x = GlobalSetting.LadderXCapacity * ((info?.RowEx ?? -1) + 1) + i;
            }
            bool inexpand = false, inbriefexpand = false;
            if (info?.Type == TextLineBaseInfo.Types.Diagram_Title)
            {
                inexpand = p.X >= TextLineBaseDrawer.Left_Width && p.X < TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Title_ExpandWidth;
            }
            else if (info?.Type == TextLineBaseInfo.Types.Network_Title)
            {
                double left = TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Title_NetworkLeft;
                inexpand = p.X < TextLineBaseDrawer.Left_Width;
                inbriefexpand = p.X >= left && p.X < left + TextLineBaseDrawer.Title_ExpandWidth;
            }
            return new TextLineColumnInfo(info, x, inexpand, inbriefexpand);
        }

        private ITextLineDiagramViewModel Target { get { return Info?.Parent; } }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.ClickCount == 2)
                Target?.InvokeDoubleClick(GetColumnInfo(e.GetPosition(this)), e);
            else
                Target?.InvokeMouseDown(GetColumnInfo(e.GetPosition(this)), e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            Target?.InvokeMouseUp(GetColumnInfo(e.GetPosition(this)), e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TextLineColumnInfo cinfo = GetColumnInfo(e.GetPosition(this));
            SetMouseOverBriefExpand(cinfo.IsInBriefExpand);
            Target?.InvokeMouseMove(cinfo, e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // The diagram title's arrow lights up while the mouse is anywhere on the line.
            if (Info?.Type == TextLineBaseInfo.Types.Diagram_Title) Update();
            Target?.InvokeMouseEnter(GetColumnInfo(e.GetPosition(this)), e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            SetMouseOverBriefExpand(false);
            if (Info?.Type == TextLineBaseInfo.Types.Diagram_Title) Update();
            Target?.InvokeMouseLeave(GetColumnInfo(e.GetPosition(this)), e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            Target?.InvokeMouseWheel(GetColumnInfo(e.GetPosition(this)), e);
        }

        private void SetMouseOverBriefExpand(bool value)
        {
            if (ismouseoverbriefexpand == value) return;
            ismouseoverbriefexpand = value;
            Update();
        }
    }
}
