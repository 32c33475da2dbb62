/*
 * Shows a unit's output list as text in a canvas-positioned box, one line per output. Three
 * dependency properties drive it: Core, CanvasTop and CanvasLeft. Each reaches an instance method
 * through a static callback. Any change, and any change of rendered size, repositions the box so
 * it stays within the ladder's pixel extent.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// SFCOutputBox.xaml 的交互逻辑
    /// </summary>
    public partial class SFCOutputBox : UserControl
    {
        /// <summary>
        /// Static callbacks cannot reach instance state, so each property's callback casts the
        /// DependencyObject and forwards to a virtual method that subclasses can override.
        /// </summary>
        protected static readonly DependencyProperty CoreProperty = DependencyProperty.Register(
            "Core", typeof(SFCUnitModel), typeof(SFCOutputBox),
            new PropertyMetadata(null, OnPropertyChanged_Core));
        protected static readonly DependencyProperty CanvasTopProperty = DependencyProperty.Register(
            "CanvasTop", typeof(double), typeof(SFCOutputBox),
            new PropertyMetadata(0.0, OnPropertyChanged_CanvasTop));
        protected static readonly DependencyProperty CanvasLeftProperty = DependencyProperty.Register(
            "CanvasLeft", typeof(double), typeof(SFCOutputBox),
            new PropertyMetadata(0.0, OnPropertyChanged_CanvasLeft));

        public SFCOutputBox()
        {
            InitializeComponent();
        }

        public SFCUnitModel Core
        {
            get { return (SFCUnitModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCOutputBox)
                ((SFCOutputBox)d).OnCoreChanged(e);
        }
        /// <summary>
        /// The text is rebuilt only when a different model is assigned, not when the current
        /// model's outputs change. A null Core leaves the previous text in place.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Core != null)
            {
                StringBuilder sb = new StringBuilder();
                // Each output becomes "condition => cmd1, cmd2, " followed by a newline; the
                // condition part is skipped when its text is missing or empty.
                foreach (SFCUnitOutput output in Core.Outputs)
                {
                    if (output.Condition != null && output.Condition.Text.Length > 0)
                    {
                        sb.Append(string.Format("{0} => ", output.Condition.Text));
                    }
                    foreach (SFCOutputCommand command in output.Outputs)
                    {
                        sb.Append(string.Format("{0}, ", command.Command));
                    }
                    sb.Append("\n");
                }
                TB_Out.Text = sb.ToString();
                InvalidateCanvasPosition();
            }
        }

        public double CanvasTop
        {
            get { return (double)GetValue(CanvasTopProperty); }
            set { SetValue(CanvasTopProperty, value); }
        }
        private static void OnPropertyChanged_CanvasTop(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCOutputBox)
                ((SFCOutputBox)d).OnCanvasTopChanged(e);
        }
        protected virtual void OnCanvasTopChanged(DependencyPropertyChangedEventArgs e)
        {
            InvalidateCanvasPosition();
        }

        public double CanvasLeft
        {
            get { return (double)GetValue(CanvasLeftProperty); }
            set { SetValue(CanvasLeftProperty, value); }
        }
        private static void OnPropertyChanged_CanvasLeft(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCOutputBox)
                ((SFCOutputBox)d).OnCanvasLeftChanged(e);
        }
        protected virtual void OnCanvasLeftChanged(DependencyPropertyChangedEventArgs e)
        {
            InvalidateCanvasPosition();
        }

        /// <summary>
        /// Without a view or ladder, the requested position is used as is. Otherwise only the right
        /// and bottom edges are limited. For example, a ladder 10 columns wide at 150 gives 1500; a
        /// box 300 wide asked for at Left 1400 is placed at 1200.
        /// </summary>
        public void InvalidateCanvasPosition()
        {
            SFCUnitViewModel parent = (SFCUnitViewModel)Core?.View;
            SFCLadderModel ladder = Core?.Parent;
            if (parent == null || ladder == null)
            {
                Canvas.SetTop(this, CanvasTop);
                Canvas.SetLeft(this, CanvasLeft);
            }
            else
            {
                double xpos = CanvasLeft;
                double ypos = CanvasTop;
                double xsum = ladder.Width * parent.UnitWidth;
                double ysum = ladder.Height * SFCUnitViewModel.UnitHeight;
                xpos = Math.Min(xpos, xsum - ActualWidth);
                ypos = Math.Min(ypos, ysum - ActualHeight);
                Canvas.SetTop(this, ypos);
                Canvas.SetLeft(this, xpos);
            }
        }

        /// <summary>
        /// ActualWidth and ActualHeight are known only after layout, so the limit is applied again
        /// whenever the rendered size changes.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidateCanvasPosition();
        }
    }
}
