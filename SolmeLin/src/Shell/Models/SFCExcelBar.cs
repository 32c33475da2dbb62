/*
 * Builds header bars for the dashed grid. SFCExcelBarH lines up numbered buttons side by side,
 * each one unit wide, and SFCExcelBarV stacks them, each one unit high. Update splits Offset into
 * a whole-unit IndexStart and a leftover amount. It shifts the panel back by the leftover, clips
 * the parent to its own bounds, and adds buttons until the visible length is covered; every button
 * is then resized. Changes to the unit size, to Offset, or to the parent's size all run Update.
 * UpdateUnitWidth and UpdateUnitHeight set the unit size from the global zoom, which then runs
 * Update through the property callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

using SolmeLin.Global;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class SFCExcelBar : Panel
    {
        public SFCExcelBar()
        {
        }
    }

    public class SFCExcelBarH : SFCExcelBar
    {
        /// <summary>
        /// Changing Core has no effect by itself here. UpdateUnitWidth reads it the next time it is
        /// called.
        /// </summary>
        protected static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(SFCLadderModel), typeof(SFCExcelBarH), new PropertyMetadata(null, OnPropertyChanged_Core));

        /// <summary>
        /// 容器的基础编辑数据。
        /// </summary>
        public SFCLadderModel Core
        {
            get { return (SFCLadderModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value);}
        }
        
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarH)
                (d as SFCExcelBarH).OnCoreChanged(e);
        }
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Defaults to 150, the same base cell size SFCDashTable uses. Any change lays the bar out
        /// again through Update.
        /// </summary>
        protected static readonly DependencyProperty UnitWidthProperty = DependencyProperty.Register("UnitWidth", typeof(double), typeof(SFCExcelBarH), new PropertyMetadata((double)150, OnPropertyChanged_UnitWidth));

        /// <summary>
        /// 虚线表格的方框单位宽度。
        /// </summary>
        public double UnitWidth
        {
            get { return (double)GetValue(UnitWidthProperty); }
            set { SetValue(UnitWidthProperty, value); }
        }

        private static void OnPropertyChanged_UnitWidth(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarH)
                (d as SFCExcelBarH).OnUnitWidthChanged(e);
        }
        protected virtual void OnUnitWidthChanged(DependencyPropertyChangedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// The scroll distance in pixels along the bar. Update turns it into a first index plus a
        /// leftover shift.
        /// </summary>
        protected static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(double), typeof(SFCExcelBarH), new PropertyMetadata((double)0, OnPropertyChanged_Offset));

        /// <summary>
        /// 虚线表格的位置偏移。
        /// </summary>
        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        private static void OnPropertyChanged_Offset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarH)
                (d as SFCExcelBarH).OnOffsetChanged(e);
        }
        protected virtual void OnOffsetChanged(DependencyPropertyChangedEventArgs e)
        {
            Update();
        }

        protected static readonly DependencyProperty IndexStartProperty = DependencyProperty.Register("IndexStart", typeof(int), typeof(SFCExcelBarH), new PropertyMetadata(0, OnPropertyChanged_IndexStart));

        /// <summary>
        /// 虚线表格的起始位置。
        /// </summary>
        public int IndexStart
        {
            get { return (int)GetValue(IndexStartProperty); }
            set { SetValue(IndexStartProperty, value); }
        }

        private static void OnPropertyChanged_IndexStart(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarH)
                (d as SFCExcelBarH).OnIndexStartChanged(e);
        }
        /// <summary>
        /// Existing buttons are renumbered in list order from the new start, so button i always
        /// shows IndexStart + i. Because Update sets IndexStart before it adds buttons, the new
        /// ones continue the same numbering.
        /// </summary>
        protected virtual void OnIndexStartChanged(DependencyPropertyChangedEventArgs e)
        {
            for (int i = 0; i < buttons.Count(); i++)
            {
                buttons[i].ID = IndexStart + i;
            }
        }
        
        /// <summary>
        /// Holds the same buttons as Children, in left-to-right order. Layout and numbering both
        /// rely on that order.
        /// </summary>
        private List<SFCExcelButtonH> buttons;

        public SFCExcelBarH()
            : base()
        {
            buttons = new List<SFCExcelButtonH>();
        }

        /// <summary>
        /// The panel claims all the space it is offered rather than the buttons' desired size.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (SFCExcelButtonH button in buttons)
            {
                button.Measure(availableSize);
            }
            return availableSize;
        }

        /// <summary>
        /// Buttons are placed end to end at their explicit Width, so button k starts at k times
        /// UnitWidth.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = 0;

            foreach (SFCExcelButtonH button in buttons)
            {
                button.Arrange(new Rect(x, 0, button.Width, button.Height));
                x += button.Width;
            }
            return finalSize;
        }

        /// <summary>
        /// 更新虚线表格的状态。
        /// </summary>
        public void Update()
        {
            // When the parent is a FrameworkElement, its size replaces this panel's size, and the
            // parent is clipped to its own bounds. This hides the buttons that are shifted or
            // extended past its edges.
            double ActualWidth = this.ActualWidth;
            double ActualHeight = this.ActualHeight;
            if (Parent is FrameworkElement)
            {
                FrameworkElement el = (FrameworkElement)Parent;
                ActualWidth = el.ActualWidth;
                ActualHeight = el.ActualHeight;
                el.Clip = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));
            }
            // For example, Offset 320 with UnitWidth 150 gives IndexStart 2 and a leftover of 20.
            // The panel is drawn 20 to the left, so the first button, numbered 2, is partly
            // hidden, just as cell 2 of the scrolled grid is.
            IndexStart = (int)(Offset / UnitWidth);
            double currentOffset = Offset - IndexStart * UnitWidth;

            RenderTransform = new MatrixTransform(1, 0, 0, 1, (-currentOffset), 0);
            // A negative right margin of one unit gives the panel one unit more width than its
            // layout slot. This leaves room for the extra button that the leftover shift pulls
            // into view.
            Margin = new Thickness(0, 0, -UnitWidth, 0);
            // Buttons are added until their combined width, minus the leftover shift, reaches the
            // panel's ActualWidth. With a width of 500 in the example above, 4 buttons are needed
            // (580 ≥ 500, while 3 would give only 430). This loop only adds buttons; it never
            // removes them.
            while (buttons.Count() * UnitWidth - currentOffset < this.ActualWidth)
            {
                SFCExcelButtonH newbutton = new SFCExcelButtonH();
                newbutton.ID = IndexStart + buttons.Count();
                newbutton.Click += new RoutedEventHandler(OnButtonClick);
                buttons.Add(newbutton);
                Children.Add(newbutton);
            }
            // Every button, old or new, takes the current unit width and the panel's full height,
            // so a zoom change resizes all of them.
            foreach (SFCExcelButtonH button in buttons)
            {
                button.Width = UnitWidth;
                button.Height = this.ActualHeight;
            }
            InvalidateMeasure();
            InvalidateArrange();
        }

        /// <summary>
        /// Uses the model's unit width, or 150 when Core is null, times the global horizontal zoom.
        /// This is the same formula SFCDashTable.UpdateAuto uses, so the headers match the grid
        /// columns.
        /// </summary>
        public void UpdateUnitWidth()
        {
            this.UnitWidth = (Core != null ? SFCUnitViewModel.GetUnitWidth(Core) : 150) * GlobalSetting.SFCScaleTransform.ScaleX;
        }

        /// <summary>
        /// Moves the SizeChanged subscription from the old parent to the new one, so the bar lays
        /// itself out again whenever its container is resized.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            if (oldParent is FrameworkElement)
                ((FrameworkElement)oldParent).SizeChanged -= OnParentSizeChanged;
            if (this.Parent is FrameworkElement)
                ((FrameworkElement)this.Parent).SizeChanged += OnParentSizeChanged;
        }

        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Update();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo size)
        {
            base.OnRenderSizeChanged(size);
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
        }
    }

    public class SFCExcelBarV : SFCExcelBar
    {
        /// <summary>
        /// As in the horizontal bar, changing Core does nothing on its own. UpdateUnitHeight does
        /// not read Core.
        /// </summary>
        protected static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(SFCLadderModel), typeof(SFCExcelBarV), new PropertyMetadata(null, OnPropertyChanged_Core));

        /// <summary>
        /// 容器的基础编辑数据。
        /// </summary>
        public SFCLadderModel Core
        {
            get { return (SFCLadderModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }

        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarV)
                (d as SFCExcelBarV).OnCoreChanged(e);
        }
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Defaults to 150, and any change runs Update, the same way UnitWidth does for the
        /// horizontal bar.
        /// </summary>
        protected static readonly DependencyProperty UnitHeightProperty = DependencyProperty.Register("UnitHeight", typeof(double), typeof(SFCExcelBarV), new PropertyMetadata((double)150, OnPropertyChanged_UnitHeight));

        /// <summary>
        /// 虚线表格的方框单位高度。
        /// </summary>
        public double UnitHeight
        {
            get { return (double)GetValue(UnitHeightProperty); }
            set { SetValue(UnitHeightProperty, value); }
        }

        private static void OnPropertyChanged_UnitHeight(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarV)
                (d as SFCExcelBarV).OnUnitHeightChanged(e);
        }
        protected virtual void OnUnitHeightChanged(DependencyPropertyChangedEventArgs e)
        {
            Update();
        }

        protected static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(double), typeof(SFCExcelBarV), new PropertyMetadata((double)0, OnPropertyChanged_Offset));

        /// <summary>
        /// 虚线表格的位置偏移。
        /// </summary>
        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        private static void OnPropertyChanged_Offset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarV)
                (d as SFCExcelBarV).OnOffsetChanged(e);
        }
        protected virtual void OnOffsetChanged(DependencyPropertyChangedEventArgs e)
        {
            Update();
        }

        protected static readonly DependencyProperty IndexStartProperty = DependencyProperty.Register("IndexStart", typeof(int), typeof(SFCExcelBarV), new PropertyMetadata(0, OnPropertyChanged_IndexStart));

        /// <summary>
        /// 虚线表格的起始位置。
        /// </summary>
        public int IndexStart
        {
            get { return (int)GetValue(IndexStartProperty); }
            set { SetValue(IndexStartProperty, value); }
        }

        private static void OnPropertyChanged_IndexStart(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExcelBarV)
                (d as SFCExcelBarV).OnIndexStartChanged(e);
        }
        /// <summary>
        /// This keeps button i labelled IndexStart + i. The new buttons added by Update continue
        /// from the last one.
        /// </summary>
        protected virtual void OnIndexStartChanged(DependencyPropertyChangedEventArgs e)
        {
            for (int i = 0; i < buttons.Count(); i++)
            {
                buttons[i].ID = IndexStart + i;
            }
        }

        /// <summary>
        /// Holds the same buttons as Children, in top-to-bottom order, which ArrangeOverride stacks
        /// in that order.
        /// </summary>
        private List<SFCExcelButtonV> buttons;

        public SFCExcelBarV()
            : base()
        {
            buttons = new List<SFCExcelButtonV>();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (SFCExcelButtonV button in buttons)
            {
                button.Measure(availableSize);
            }
            return availableSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double y = 0;

            foreach (SFCExcelButtonV button in buttons)
            {
                // Each button starts at the total height of the buttons above it, so row k sits at
                // k times UnitHeight.
                button.Arrange(new Rect(0, y, button.Width, button.Height));
                y += button.Height;
            }
            return finalSize;
        }

        /// <summary>
        /// 更新虚线表格的状态。
        /// </summary>
        public void Update()
        {
            double ActualWidth = this.ActualWidth;
            double ActualHeight = this.ActualHeight;
            if (Parent is FrameworkElement)
            {
                FrameworkElement el = (FrameworkElement)Parent;
                ActualWidth = el.ActualWidth;
                ActualHeight = el.ActualHeight;
                el.Clip = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));
            }
            // For example, Offset 400 with UnitHeight 150 gives IndexStart 2 and a leftover of
            // 100. The panel is moved up by 100, so row 2 shows only its bottom third.
            IndexStart = (int)(Offset / UnitHeight);
            double currentOffset = Offset - IndexStart * UnitHeight;

            RenderTransform = new MatrixTransform(1, 0, 0, 1, 0, (-currentOffset));
            // A negative bottom margin of one unit lets the panel extend one row below its slot,
            // which covers the space exposed by the upward shift.
            Margin = new Thickness(0, 0, 0, -UnitHeight);
            // This loop compares against the local ActualHeight, which is the parent's height when
            // there is a FrameworkElement parent. For a height of 300 and a leftover of 100, it
            // stops at 3 buttons (350 ≥ 300).
            while (buttons.Count() * UnitHeight - currentOffset < ActualHeight)
            {
                SFCExcelButtonV newbutton = new SFCExcelButtonV();
                newbutton.ID = IndexStart + buttons.Count();
                newbutton.Click += new RoutedEventHandler(OnButtonClick);
                buttons.Add(newbutton);
                Children.Add(newbutton);
            }
            foreach (SFCExcelButtonV button in buttons)
            {
                // The buttons take their width from the parent, or from the panel itself when
                // there is no FrameworkElement parent, and one unit of height each.
                button.Width = ActualWidth;
                button.Height = UnitHeight;
            }
            InvalidateMeasure();
            InvalidateArrange();
        }

        public void UpdateUnitHeight()
        {
            // Always uses a base of 150 times the global vertical zoom, which matches the row
            // height SFCDashTable uses.
            this.UnitHeight = 150.0 * GlobalSetting.SFCScaleTransform.ScaleY;
        }

        /// <summary>
        /// Keeps the resize subscription on the current parent only, so a bar that is moved
        /// elsewhere stops reacting to its old container.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            if (oldParent is FrameworkElement)
                ((FrameworkElement)oldParent).SizeChanged -= OnParentSizeChanged;
            if (this.Parent is FrameworkElement)
                ((FrameworkElement)this.Parent).SizeChanged += OnParentSizeChanged;
        }

        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Update();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo size)
        {
            base.OnRenderSizeChanged(size);
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
        }
    }
}
