/*
 * Supplies the WPF controls that draw a diagram network and its selection overlay. FBDSelectView
 * is a rectangle bound to an FBDSelectModel through Core; assigning Core sets the model's View
 * back-reference. On Loaded, the view finds its enclosing FBDDiagramViewModel, registers itself as
 * that diagram's Select view and adopts the diagram's current selection model. Update reads the
 * model's status and owner to choose visibility, fill and border, then positions and sizes itself
 * from FBDUnitViewModel measurements; OnRender adds corner marks during a move. FBDSelectViewEx
 * reuses that positioning but draws no box, only an arrow at one pin of a selected block.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using SolmeLin.Core.Models;
using System.Windows.Media.Animation;

namespace SolmeLin.Shell.Models {
    public partial class FBDNetworkViewModel : UserControl {

        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(FBDNetworkModel), typeof(FBDNetworkViewModel),
            new PropertyMetadata(null, OnPropertyChanged_Core));
        public FBDNetworkModel Core {
            get { return (FBDNetworkModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        /// <summary>
        /// Forwards the change only when the sender is this control type.
        /// </summary>
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d != null && d is FBDNetworkViewModel)
                ((FBDNetworkViewModel)d).OnCoreChanged(e);
        }
        /// <summary>
        /// This is an empty hook that subclasses override to react to a new network model.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e) {
        }
        public FBDNetworkViewModel() {
            this.InitializeComponent();
        }
	}

    public class FBDSelectView : UserControl, IFBDSelectView {
        private Rectangle rect;
        /// <summary>
        /// These static brushes, pens and sizes are shared by every selection view and are read
        /// again on each Update and render.
        /// </summary>
        public static Brush AreaFill = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x78, 0xD7));
        public static Brush SelectStroke = new SolidColorBrush(Color.FromArgb(0xFF, 0x40, 0x40, 0x40));
        public static Brush AreaInStroke = new SolidColorBrush(Color.FromArgb(0xFF, 0xF8, 0xF8, 0xF8));
        public static double SelectStrokeThickness = 1.0;
        public static double AreaInStrokeThickness = 1.0;
        public static Pen MovePen = new Pen(Brushes.Black, 0.75);
        public static Pen ArrowPen = new Pen(Brushes.Red, 2.0);
        public static double MoveSize = 4.0;
        /// <summary>
        /// A MovePadY of -6 moves the top corner marks 6 units down and the bottom marks 6 units
        /// up; see OnRender.
        /// </summary>
        public static double MovePadX = 0.0, MovePadY = -6.0;
        public static double ArrowWidth = 4.0, ArrowHeight = 8.0;
        public FBDSelectView() {
            this.rect = new Rectangle() {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                SnapsToDevicePixels = true,
            };
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            this.Content = this.rect;
            this.SnapsToDevicePixels = true;
        }
        public static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(FBDSelectModel), typeof(FBDSelectView),
            new PropertyMetadata(null, OnPropertyChanged_Core));
        public FBDSelectModel Core {
            get { return (FBDSelectModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d != null && d is FBDSelectView)
                ((FBDSelectView)d).OnCoreChanged(e);
        }
        /// <summary>
        /// Keeps the model's View pointing at the control that currently shows it, and clears the
        /// link on the model being replaced.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e) {
            if (e.OldValue is FBDSelectModel) {
                ((FBDSelectModel)e.OldValue).View = null;
            }
            if (e.NewValue is FBDSelectModel) {
                ((FBDSelectModel)e.NewValue).View = this;
            }
        }
        public virtual void Update() {
            if (this.Core == null) {
                return;
            }
            // When the model has a separate extended view, that view is refreshed first so both
            // overlays follow the same model state.
            if (this.Core.ViewEx != this) {
				this.Core.ViewEx?.Update();
            }
			// Uses Hidden rather than Collapsed, so the view keeps its layout slot. Without an
			// owner nothing below can be measured, hence the early return.
			this.Visibility = this.Core.Owner == null || this.Core.Status == Enum_FBDSelectStatus.SELECT_NULL ? Visibility.Hidden : Visibility.Visible;
            if (this.Core.Owner == null) {
                return;
            }
            // The extended view draws only its pin arrow, so its box gets no fill or border.
            if (this is FBDSelectViewEx) {
                this.Background = null;

                this.rect.Stroke = null;
                this.rect.StrokeThickness = 0.0;
            }
            else {
                // AREA_IN_OUT, AREA_IN and CLICK_MOVE_OUT are filled. SELECT and SELECT_EX get
                // only the dark border. AREA_IN therefore shows fill with no border.
                this.Background =
                     (this.Core.Status == Enum_FBDSelectStatus.AREA_IN_OUT) ||
                     (this.Core.Status == Enum_FBDSelectStatus.AREA_IN) ||
                     (this.Core.Status == Enum_FBDSelectStatus.CLICK_MOVE_OUT) ? FBDSelectView.AreaFill : null;

                this.rect.Stroke =
                     (this.Core.Status == Enum_FBDSelectStatus.SELECT) ||
                     (this.Core.Status == Enum_FBDSelectStatus.SELECT_EX) ? FBDSelectView.SelectStroke :
                     (this.Core.Status == Enum_FBDSelectStatus.AREA_IN_OUT) ||
                     (this.Core.Status == Enum_FBDSelectStatus.CLICK_MOVE_OUT) ? FBDSelectView.AreaInStroke : null;

                this.rect.StrokeThickness =
                     (this.Core.Status == Enum_FBDSelectStatus.SELECT) ||
                     (this.Core.Status == Enum_FBDSelectStatus.SELECT_EX) ? FBDSelectView.SelectStrokeThickness :
                     (this.Core.Status == Enum_FBDSelectStatus.AREA_IN_OUT) ||
                     (this.Core.Status == Enum_FBDSelectStatus.CLICK_MOVE_OUT) ? FBDSelectView.AreaInStrokeThickness : 0.0;
            }

            // Position and size come from the model's grid coordinates converted through
            // FBDUnitViewModel, so the overlay lines up with the cells it covers.
            double x = FBDUnitViewModel.GetActualX(this.Core);
            double y = FBDUnitViewModel.GetActualY(this.Core);
            double actualWidth = FBDUnitViewModel.GetActualWidth(this.Core);
            double actualHeight = FBDUnitViewModel.GetActualHeight(this.Core);

            Canvas.SetTop(this, y);
            Canvas.SetLeft(this, x);
            this.Width = actualWidth;
            this.Height = actualHeight;
            // Reset on every call so that an inset left from an earlier AREA_IN_OUT state does not
            // carry over.
            this.rect.Margin = new Thickness(0.0);

			// In AREA_IN_OUT the border is inset according to the direction bits in D. LEFT sets
			// the right inset to the width FBDUnitViewModel gives for start X+1 and count W-1, so
			// the border frames only the first column; RIGHT insets the left by start X and count
			// W-1, leaving only the last column. For example, with X=2, W=3 and LEFT, the inset
			// covers columns 3 and 4 and the border frames column 2. UP and DOWN do the same with
			// rows.
			if(this.Core.Status == Enum_FBDSelectStatus.AREA_IN_OUT) {
				Thickness t = new Thickness(1, 0, 1, 0);
				if((this.Core.D & FBDSelectModel.DIRECTION_LEFT) != 0) {
					t.Right = FBDUnitViewModel.GetActualWidth(this.Core.Owner, this.Core.X + 1, this.Core.W - 1);
				}
				if((this.Core.D & FBDSelectModel.DIRECTION_RIGHT) != 0) {
					t.Left = FBDUnitViewModel.GetActualWidth(this.Core.Owner, this.Core.X, this.Core.W - 1);
				}
				if((this.Core.D & FBDSelectModel.DIRECTION_UP) != 0) {
					t.Bottom = FBDUnitViewModel.GetActualHeight(this.Core.Owner, this.Core.Y + 1, this.Core.H - 1);
				}
				if((this.Core.D & FBDSelectModel.DIRECTION_DOWN) != 0) {
					t.Top = FBDUnitViewModel.GetActualHeight(this.Core.Owner, this.Core.Y, this.Core.H - 1);
				}
				this.rect.Margin = t;
            }

			// Forces OnRender to run, because the move marks and pin arrows are drawn there rather
			// than by the rectangle.
			this.InvalidateVisual();
		}
        /// <summary>
        /// Walks up the logical tree, falling back to the templated parent, until it finds a
        /// diagram. If none is found, the loop ends without changing anything.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs args) {
            FrameworkElement owner = this;
            while(owner != null) {
                if(owner is FBDDiagramViewModel) {
                    FBDDiagramViewModel parent = (FBDDiagramViewModel)owner;
                    // The diagram's current selection model is read before this view is registered
                    // as its Select view. It is then assigned to Core, which links the model's
                    // View back to this control.
                    FBDSelectModel oldCore = parent.Core?.Select;
                    parent.Select = this;
                    this.Core = oldCore;
                    break;
                }
                else if(owner.Parent is FrameworkElement) {
                    owner = (FrameworkElement)owner.Parent;
                }
                else if(owner.TemplatedParent is FrameworkElement) {
                    owner = (FrameworkElement)owner.TemplatedParent;
                }
                else {
                    owner = null;
                }
            }
        }
        private void OnUnloaded(object sender, RoutedEventArgs args) {
        }
		protected override void OnRender(DrawingContext ctx) {
			base.OnRender(ctx);
			if(this.Core == null) {
				return;
			}
			// During CLICK_MOVE_IN this draws four stroked, unfilled triangles, one beside each
			// corner. With the defaults, the top-left triangle joins (0,6), (-4,6) and (0,2), so
			// it points outward from the left edge 6 units below the top.
			if(this.Core.Status == Enum_FBDSelectStatus.CLICK_MOVE_IN) {
				double x = FBDUnitViewModel.GetActualWidth(Core);
				double y = FBDUnitViewModel.GetActualHeight(Core);
				StreamGeometry geo = new StreamGeometry();
				using(StreamGeometryContext sgc = geo.Open()) {
					sgc.BeginFigure(new Point(-MovePadX, -MovePadY), false, true);
					sgc.LineTo(new Point(-MovePadX - MoveSize, -MovePadY), true, false);
					sgc.LineTo(new Point(-MovePadX, -MovePadY - MoveSize), true, false);

					sgc.BeginFigure(new Point(-MovePadX, y + MovePadY), false, true);
					sgc.LineTo(new Point(-MovePadX - MoveSize, y + MovePadY), true, false);
					sgc.LineTo(new Point(-MovePadX, y + MovePadY + MoveSize), true, false);

					sgc.BeginFigure(new Point(x + MovePadX, -MovePadY), false, true);
					sgc.LineTo(new Point(x + MovePadX + MoveSize, -MovePadY), true, false);
					sgc.LineTo(new Point(x + MovePadX, -MovePadY - MoveSize), true, false);

					sgc.BeginFigure(new Point(x + MovePadX, y + MovePadY), false, true);
					sgc.LineTo(new Point(x + MovePadX + MoveSize, y + MovePadY), true, false);
					sgc.LineTo(new Point(x + MovePadX, y + MovePadY + MoveSize), true, false);
				}
				ctx.DrawGeometry(null, MovePen, geo);
			}
        }
	}

	public class FBDSelectViewEx : FBDSelectView {
		public FBDSelectViewEx() {
		}
		/// <summary>
		/// This override skips the base render, so no move marks are drawn. It draws an arrow only
		/// when the selected item is an FBDRectModel and VID indexes one of its children.
		/// </summary>
		protected override void OnRender(DrawingContext ctx) {
			if(this.Core == null) {
				return;
			}
			if(this.Core.SelectedItem is FBDRectModel && this.Core.VID >= 0) {
				FBDRectModel core = (FBDRectModel)this.Core.SelectedItem;
				FBDValueModel vcore = core.Children[this.Core.VID];
				// Finds the vertical centre of the pin's row. Each row is UnitHeight tall, plus
				// three comment heights in comment mode, and adding half a UnitHeight reaches the
				// middle; row 0 is shifted a further UnitMargin down.
				double y = (FBDUnitViewModel.UnitHeight + (core.IsCommentMode ? FBDUnitViewModel.CommentHeight * 3 : 0)) * vcore.Y + FBDUnitViewModel.UnitHeight / 2;
				double x = FBDUnitViewModel.UnitMargin + 4;
				double width = FBDUnitViewModel.GetActualWidth(this.Core);
				double height = FBDUnitViewModel.GetActualHeight(this.Core);
				if(vcore.Y == 0) {
					y += FBDUnitViewModel.UnitMargin;
				}
				// Input pins sit 4 units inside the left margin, and output pins 4 units inside
				// the right edge.
				if(vcore.Format.IsOutput()) {
					x = width - FBDUnitViewModel.UnitMargin - 4;
				}
				StreamGeometry geo = new StreamGeometry();
				using(StreamGeometryContext sgc = geo.Open()) {
					// Inputs get a left-pointing chevron with its tip at x and its arms ArrowWidth
					// to the right; all other pins get a right-pointing one. With ArrowWidth 4 and
					// ArrowHeight 8, an input tip at (x,y) has its arms at (x+4,y-4) and
					// (x+4,y+4).
					if(vcore.Format.IsInput()) {
						sgc.BeginFigure(new Point(x + ArrowWidth, y - ArrowHeight / 2), false, false);
						sgc.LineTo(new Point(x, y), true, true);
						sgc.LineTo(new Point(x + ArrowWidth, y + ArrowHeight / 2), true, true);
					}
					else {
						sgc.BeginFigure(new Point(x - ArrowWidth, y - ArrowHeight / 2), false, false);
						sgc.LineTo(new Point(x, y), true, true);
						sgc.LineTo(new Point(x - ArrowWidth, y + ArrowHeight / 2), true, true);
					}
				}
				ctx.DrawGeometry(null, ArrowPen, geo);
			}
		}
	}
}
