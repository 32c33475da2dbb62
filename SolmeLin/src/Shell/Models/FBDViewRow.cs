/*
 * Draws one row of the function block diagram view and links it to the FBDViewRowCore held in its
 * DataContext. Changing the DataContext moves the core's View back-reference to this element and
 * forces a redraw. Each render sizes the row from the core and makes sure critical comment rows
 * have a text box and table rows have a table line. On a network's title rows it also draws the
 * network ID text with a gradient line, or the book label image. The static fields hold layout
 * sizes, pens and brushes shared by every row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SolmeLin.Core;
using SolmeLin.Core.Models;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Models
{
    public class FBDViewRow : Canvas
    {
        /// <summary>
        /// These sizes are static and writable, so changing one affects every row, and nothing here
        /// triggers a redraw when it changes.
        /// </summary>
        public static double DiagramTopMargin = 0;
        public static double DiagramTitleHeight = 24;
        public static double DiagramCommentHeight = 20;
        public static double NetworkTopMargin = 2;
        public static double NetworkTitleHeight = 24;
        public static double NetworkCommentHeight = 20;
        public static double TitleLineWidth = 240;
        public static double TitleLineHeight = 2;
        public static Int32 TableMaxLineCount = 256;
        public static double TableMarginLeft = 8;
        public static double TableMarginTop = 4;
        public static double TableMarginBottom = 4;
        public static double TableTitleHeight = 20;
        public static double TableLineHeight = 16;
        public static double TableDefaultWidth0 = 100;
        public static double TableDefaultWidth1 = 100;
        public static double TableDefaultWidth2 = 300;
        public static double TableResizeWidth = 6;
        public static Pen TableBorderPen = new Pen(new SolidColorBrush(Color.FromArgb(255, 128, 128, 128)), 0.75);
        public static Pen TableSelectPen = new Pen(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)), 0.75);
        /// <summary>
        /// Loaded from a pack URI in the SolmeLin assembly's resources when the type is first
        /// initialised.
        /// </summary>
        public static ImageSource BookLabel = new BitmapImage(new Uri("pack://application:,,,/SolmeLin;component/Resources/Image/BookLabel.png"));
        /// <summary>
        /// Horizontal gradient from grey at the left to white at the right, because StartPoint and
        /// EndPoint differ only in x.
        /// </summary>
        public static Brush TitleLineBrush = new LinearGradientBrush(
            new GradientStopCollection()
            {
                new GradientStop()
                {
                    Color = Color.FromArgb(255, 128, 128, 128),
                    Offset = 0
                },
                new GradientStop()
                {
                    Color = Color.FromArgb(255, 255, 255, 255),
                    Offset = 1
                }
            })
        {
            StartPoint = new Point(0, 0),
            EndPoint = new Point(1, 0)
        };
        /// <summary>
        /// Vertical gradient from light grey at the top to darker grey at the bottom, because
        /// EndPoint is (0, 1).
        /// </summary>
        public static Brush TableTitleBrush = new LinearGradientBrush(
            new GradientStopCollection()
            {
                new GradientStop()
                {
                    Color = Color.FromArgb(255, 228, 230, 231),
                    Offset = 0
                },
                new GradientStop()
                {
                    Color = Color.FromArgb(255, 137, 137, 137),
                    Offset = 1
                }
            })
        {
            StartPoint = new Point(0, 0),
            EndPoint = new Point(0, 1)
        };

        public FBDViewRow() : base()
        {
            SnapsToDevicePixels = true;
            Height = 20;
            // Low-quality scaling affects the BookLabel image, which OnRender draws at half its
            // pixel size.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.LowQuality);
        }

        /// <summary>
        /// Returns null when DataContext is unset or holds some other type, so every caller checks
        /// for null first.
        /// </summary>
        public FBDViewRowCore Core
        {
            get
            {
                if (!(DataContext is FBDViewRowCore))
                    return null;
                return DataContext as FBDViewRowCore;
            }
        }
        
        /// <summary>
        /// Returns the x coordinate unchanged; only _MoveY adjusts for the row's place in its
        /// block.
        /// </summary>
        protected double _MoveX(double sx)
        {
            return sx;
        }
        /// <summary>
        /// Turns a y measured from the top of a multi-row block into one measured from this row by
        /// subtracting the heights of the rows above it. BID 0 leaves sy as is, and BID n removes
        /// one title or unit height plus n-1 comment heights. For example, a NetworkComment row
        /// with BID 3 maps sy = 80 to 80 - 24 - 20 * 2 = 16 with the default sizes. A null core or
        /// any other row type returns sy unchanged.
        /// </summary>
        protected double _MoveY(double sy)
        {
            if (Core == null)
                return sy;
            switch (Core.Type)
            {
                case Enum_FBDViewRowType.DiagramComment:
                    if (Core.BID != 0)
                        return sy - DiagramTitleHeight - DiagramCommentHeight * (Core.BID - 1);
                    return sy;
                case Enum_FBDViewRowType.NetworkComment:
                    if (Core.BID != 0)
                        return sy - NetworkTitleHeight - NetworkCommentHeight * (Core.BID - 1);
                    return sy;
                case Enum_FBDViewRowType.Unit:
                    if (Core.BID != 0)
                        return sy - FBDUnitViewModel.UnitHeight - FBDUnitViewModel.CommentHeight * (Core.BID - 1);
                    return sy;
                default:
                    return sy;
            }
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == DataContextProperty)
            {
                if (e.OldValue is FBDViewRowCore)
                {
                    (e.OldValue as FBDViewRowCore).View = null;
                }
                if (e.NewValue is FBDViewRowCore)
                {
                    (e.NewValue as FBDViewRowCore).View = this;
                }
                InvalidateVisual();
            }
        }
        protected override void OnRender(DrawingContext ctx)
        {
            base.OnRender(ctx);
            if (Core == null)
                return;
            var network = Core.Network;
            var net_view_info = network?.ViewInfo;
            FormattedText errorText = null;
            // Height is read from the core on every render, so a height change in the core shows
            // only after this row is redrawn.
            Height = Core.GetActualHeight();
            switch (Core.Type)
            {
                case Enum_FBDViewRowType.DiagramComment:
                    // Only rows whose core reports IsCritical() get a text box. The next line
                    // dereferences Core.TextBox, so it depends on the Row setter of the newly
                    // created box having set it.
                    if (Core.IsCritical())
                    {
                        if (Core.TextBox == null)
                            FBDViewTextBox.Create().Row = Core;
                        Core.TextBox.UpdateRead();
                    }
                    break;
                case Enum_FBDViewRowType.NetworkComment:
                    if (Core.IsCritical())
                    {
                        if (Core.TextBox == null)
                            FBDViewTextBox.Create().Row = Core;
                        Core.TextBox.UpdateRead();
                    }
                    break;
                // A table row either gets a new table line attached through its Row setter, or has
                // its existing one redrawn along with this row.
                case Enum_FBDViewRowType.Table:
                    if (Core.TableLine == null)
                        FBDViewTableLine.Create().Row = Core;
                    else
                        Core.TableLine.InvalidateVisual();
                    break;
            }
            // The row whose ID equals the network's TitleBlock.Start draws the network ID text
            // limited to LeftWidth and a TitleLineWidth by TitleLineHeight gradient line at its
            // top.
            if (net_view_info != null && Core.ID == net_view_info.TitleBlock.Start)
            {
                errorText = new FBDNetworkIDViewText(network);
                errorText.MaxTextWidth = FBDUnitViewModel.LeftWidth;
                ctx.DrawRectangle(TitleLineBrush, null, new Rect(0, 0, TitleLineWidth, TitleLineHeight));
                // The text is centred in both directions; for example, with a LeftWidth of 100 and
                // text 40 wide, x = (100 - 40) / 2 = 30.
                ctx.DrawText(errorText, new Point((FBDUnitViewModel.LeftWidth - errorText.Width) / 2, (Height - errorText.Height) / 2));
            }
            // The row right after the title start shows the book label at half size, but only when
            // the network has a BookLabel.
            if (net_view_info != null && Core.ID == net_view_info.TitleBlock.Start + 1)
            {
                if (Core.Network?.BookLabel != null)
                    ctx.DrawImage(BookLabel, new Rect(0, 0, BookLabel.Width * 0.5, BookLabel.Height * 0.5));
            }
        }
    }
}
