/*
 * Shows an SFCExpression as text on a Canvas and places the box from the requested CanvasTop and
 * CanvasLeft values. With no errors it shows the plain text. Otherwise it shows the first error's
 * message and splits the text into runs that mark the error span in bold red, or with a red caret.
 * Placement is recomputed whenever Expr, either coordinate or the rendered size changes. When the
 * expression's parent supplies both a view and a ladder, the position is capped so the box's right
 * and bottom edges stay inside the ladder area.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// SFCExprBox.xaml 的交互逻辑
    /// </summary>
    public partial class SFCExprBox : UserControl
    {
        /// <summary>
        /// The default is null, and a null value leaves the current display unchanged because
        /// OnExprChanged returns early.
        /// </summary>
        protected static readonly DependencyProperty ExprProperty = DependencyProperty.Register(
            "Expr",
            typeof(SFCExpression),
            typeof(SFCExprBox),
            new PropertyMetadata(null, OnPropertyChanged_Expr)
        );
        public SFCExpression Expr
        {
            get { return (SFCExpression)GetValue(ExprProperty); }
            set { SetValue(ExprProperty, value); }
        }
        private static void OnPropertyChanged_Expr(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExprBox)
                ((SFCExprBox)d).OnExprChanged(e);
        }
        protected virtual void OnExprChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Expr == null)
                return;
            // This is the error-free case: any runs left from an earlier error display are dropped
            // and the whole text is shown.
            if (Expr.Errors.Count() == 0)
            {
                TL_Expr.Inlines.Clear();
                TL_Expr.Text = Expr.Text;
                TL_Msg.Text = String.Empty;
                TL_Msg.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Only the first error is shown, even when Errors holds several.
                SFCExprError error = Expr.Errors.FirstOrDefault();
                TL_Expr.Inlines.Clear();
                TL_Expr.Text = String.Empty;
                TL_Msg.Text = error.Message;
                TL_Msg.Visibility = System.Windows.Visibility.Visible;
                // Each run is added only when its substring bounds fit the text. For example, with
                // Text "a+*b", Index 2 and Length 1, the runs are "a+", then a bold red "*", then
                // "b". An Index of 0 gives no prefix run.
                if (error.Index > 0 && error.Index <= Expr.Text.Length)
                {
                    TL_Expr.Inlines.Add(new Run()
                    {
                        Text = Expr.Text.Substring(0, error.Index),
                    });
                }
                // An empty span or one that passes the end of the text is shown as a red caret at
                // the error position instead of a highlighted substring.
                if (error.Length > 0 && error.Index + error.Length <= Expr.Text.Length)
                {
                    TL_Expr.Inlines.Add(new Run()
                    {
                        Text = Expr.Text.Substring(error.Index, error.Length),
                        FontWeight = FontWeights.Bold,
                        Foreground = Brushes.Red,
                    });
                }
                else
                {
                    TL_Expr.Inlines.Add(new Run()
                    {
                        Text = "^",
                        FontWeight = FontWeights.Bold,
                        Foreground = Brushes.Red
                    });
                }
                // The suffix starts after the error span. With Length 0 at Index 2 in "a+*b", the
                // caret is followed by "*b". A span that overruns the text gets no suffix.
                if (error.Index + error.Length < Expr.Text.Length)
                {
                    TL_Expr.Inlines.Add(new Run()
                    {
                        Text = Expr.Text.Substring(error.Index + error.Length),
                    });
                }
            }
            // The new text changes the box's width only after layout, so OnRenderSizeChanged runs
            // this placement again once ActualWidth and ActualHeight are updated.
            InvalidateCanvasPosition();
        }

        /// <summary>
        /// CanvasTop and CanvasLeft are the requested position. InvalidateCanvasPosition may lower
        /// them before applying them as Canvas.Top and Canvas.Left.
        /// </summary>
        protected static readonly DependencyProperty CanvasTopProperty = DependencyProperty.Register(
            "CanvasTop",
            typeof(Double),
            typeof(SFCExprBox),
            new PropertyMetadata(0.0, OnPropertyChanged_CanvasTop)
        );
        public double CanvasTop
        {
            get { return (double)GetValue(CanvasTopProperty); }
            set { SetValue(CanvasTopProperty, value); }
        }
        private static void OnPropertyChanged_CanvasTop(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExprBox)
                ((SFCExprBox)d).OnCanvasTopChanged(e);
        }
        protected virtual void OnCanvasTopChanged(DependencyPropertyChangedEventArgs e)
        {
            InvalidateCanvasPosition();
        }
        protected static readonly DependencyProperty CanvasLeftProperty = DependencyProperty.Register(
            "CanvasLeft",
            typeof(Double),
            typeof(SFCExprBox),
            new PropertyMetadata(0.0, OnPropertyChanged_CanvasLeft)
        );
        public double CanvasLeft
        {
            get { return (double)GetValue(CanvasLeftProperty); }
            set { SetValue(CanvasLeftProperty, value); }
        }
        private static void OnPropertyChanged_CanvasLeft(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SFCExprBox)
                ((SFCExprBox)d).OnCanvasLeftChanged(e);
        }
        protected virtual void OnCanvasLeftChanged(DependencyPropertyChangedEventArgs e)
        {
            InvalidateCanvasPosition();
        }
        /// <summary>
        /// Only the upper bound is limited: Math.Min keeps the box's far edge inside the ladder
        /// area, and negative coordinates pass through unchanged. For example, with ladder.Width 10
        /// and UnitWidth 30 the width is 300; with ActualWidth 80, a CanvasLeft of 250 becomes
        /// min(250, 220) = 220.
        /// </summary>
        public void InvalidateCanvasPosition()
        {
            // A null Expr, Parent or View yields null here, and the requested position is then
            // used unchanged. The cast goes through object, so a View of any other type throws.
            SFCUnitViewModel view = (SFCUnitViewModel)(object)Expr?.Parent?.View;
            SFCLadderModel ladder = Expr?.Parent?.Parent;
            if (view == null || ladder == null)
            {
                Canvas.SetTop(this, CanvasTop);
                Canvas.SetLeft(this, CanvasLeft);
            }
            else
            {
                double left = CanvasLeft;
                double top = CanvasTop;
                double width = ladder.Width * view.UnitWidth;
                // The height is the ladder's Height times a fixed 150, while the width scales with
                // view.UnitWidth.
                double height = ladder.Height * 150;
                left = Math.Min(left, width - ActualWidth);
                top = Math.Min(top, height - ActualHeight);
                Canvas.SetTop(this, top);
                Canvas.SetLeft(this, left);
            }
        }
        /// <summary>
        /// Clamping depends on ActualWidth and ActualHeight, so the position is recomputed whenever
        /// the rendered size changes.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidateCanvasPosition();
        }
    }
}
