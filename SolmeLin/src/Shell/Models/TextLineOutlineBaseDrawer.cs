/*
 * Draws one row of a ladder network as a compact outline strip. For each of the LadderXCapacity
 * columns it reads the unit at (column, Info.Row) and paints a small glyph sized from shared
 * static metrics. The drawer is a DrawingVisual owned by TextLineOutlineBaseView, which supplies
 * the data through its DataContext and calls Update to repaint. Every cell is Width wide, so
 * column i starts at Width * i. All sizes derive from one measured sample text, which keeps every
 * row strip the same size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Threading;

using SolmeLin.Core.Models;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models
{
    public class TextLineOutlineBaseDrawer : DrawingVisual
    {
        /// <summary>
        /// Owning view; Info is read through it on every Update, so the drawer always reflects the
        /// view's current DataContext.
        /// </summary>
        private TextLineOutlineBaseView parent;

        /// <summary>
        /// Cell padding: the left and right margins widen each cell around the sample text, and
        /// MarginTop also serves as the inner height margin.
        /// </summary>
        public static readonly double MarginTop = 1;
        public static readonly double MarginDown = 1;
        public static readonly double MarginLeft = 2;
        public static readonly double MarginRight = 2;
        /// <summary>
        /// Cell width is the sample text width plus 2 on each side; a sample 50 wide, for example,
        /// gives a 54-wide cell.
        /// </summary>
        public static double Width { get { return MarginLeft + MarginRight + Text_Sample.Width; } }
        /// <summary>
        /// Full strip width for one row; with a 54-wide cell and a capacity of 10 this is 540.
        /// </summary>
        public static double AllWidth { get { return Width * GlobalSetting.LadderXCapacity; } }
        public static double Height { get { return Text_Sample.Height; } }
        public static readonly Pen Line_Normal = new Pen(Brushes.Black, 0.75);
        public static readonly Typeface Text_Typeface = new Typeface("Consolas");
        /// <summary>
        /// Builds a new 10-point text in the current UI culture on each call, so callers can set
        /// MaxTextWidth and MaxLineCount on the result without affecting other texts.
        /// </summary>
        public static FormattedText GetText(string text) { return new FormattedText(text, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, Text_Typeface, 10, Brushes.Black); }
        /// <summary>
        /// Reference text whose measured size fixes Width and Height for every cell.
        /// </summary>
        public static readonly FormattedText Text_Sample = GetText("POLYLINEI");
        /// <summary>
        /// The inner symbol area is twice the text height wide and is centred in the cell by
        /// InnerWidthMargin; with a cell 54 wide and text 12 high, InnerWidth is 24 and the margin
        /// is (54 - 24) / 2 = 15.
        /// </summary>
        public static double InnerWidth { get { return Text_Sample.Height * 2; } }
        public static double InnerWidthMargin { get { return (Width - InnerWidth) / 2; } }
        /// <summary>
        /// Row height less MarginTop above and below; with Height 12 this leaves 10.
        /// </summary>
        public static double InnerHeight { get { return Height - InnerHeightMargin * 2; } }
        public static double InnerHeightMargin { get { return MarginTop; } }

        public TextLineOutlineBaseDrawer(TextLineOutlineBaseView _parent)
        {
            parent = _parent;
        }
        public TextLineOutlineBaseView ViewParent { get { return parent; } }
        /// <summary>
        /// Null when the view's DataContext is not a TextLineOutlineBaseInfo, which makes Update
        /// return early.
        /// </summary>
        public TextLineOutlineBaseInfo Info { get { return ViewParent?.Info; } }
        /// <summary>
        /// Repaints the whole strip; RenderOpen discards the previous drawing, so each call starts
        /// empty. Without Info or a network it returns before RenderOpen, and the last drawing
        /// stays as it was.
        /// </summary>
        public void Update()
        {
            if (Info == null) return;
            LadderNetworkModel network = Info.Network;
            if (network == null) return;
            using (DrawingContext dc = RenderOpen())
            {
                FormattedText formtext = null;
                // Each column draws its unit shape, then its label, then a "/" overlay, and
                // finally any vertical link on its right edge.
                for (int i = 0; i < GlobalSetting.LadderXCapacity; ++i)
                {
                    double x = Width * i;
                    LadderUnitModel u1 = network.GetChild(i, Info.Row);
                    if(u1 != null)
                    {
                        switch(u1.Shape)
                        {
                            // Output cells get short leads from both cell edges to the inner area,
                            // plus two quadratic curves that bow outward like parentheses from the
                            // top to the bottom of the row.
                            case LadderUnitModel.Shapes.Output:
                                // Figures are begun unfilled and open, so DrawGeometry with a null
                                // brush strokes outlines only.
                                StreamGeometry geo = new StreamGeometry();
                                using (StreamGeometryContext ctx = geo.Open())
                                {
                                    ctx.BeginFigure(new Point(x, Height / 2), false, false);
                                    ctx.LineTo(new Point(x + InnerWidthMargin, Height / 2), true, false);

                                    ctx.BeginFigure(new Point(x + Width - InnerWidthMargin, Height / 2), false, false);
                                    ctx.LineTo(new Point(x + Width, Height / 2), true, false);

                                    // The left curve starts 3.5 inside the inner edge and is
                                    // pulled by a control point 1 outside it, so it bulges to the
                                    // left; the next figure mirrors it on the right.
                                    ctx.BeginFigure(new Point(x + InnerWidthMargin + 3.5, 0), false, false);
                                    ctx.QuadraticBezierTo(new Point(x + InnerWidthMargin - 1, Height / 2), new Point(x + InnerWidthMargin + 3.5, Height), true, false);

                                    ctx.BeginFigure(new Point(x + Width - InnerWidthMargin - 3.5, 0), false, false);
                                    ctx.QuadraticBezierTo(new Point(x + Width - InnerWidthMargin + 1, Height / 2), new Point(x + Width - InnerWidthMargin - 3.5, Height), true, false);
                                }
                                dc.DrawGeometry(null, Line_Normal, geo);
                                break;
                            // Input cells get the same leads plus two vertical bars at the inner
                            // area's edges, spanning the full row height.
                            case LadderUnitModel.Shapes.Input:
                                dc.DrawLine(Line_Normal, new Point(x, Height / 2), new Point(x + InnerWidthMargin, Height / 2));
                                dc.DrawLine(Line_Normal, new Point(x + Width - InnerWidthMargin, Height / 2), new Point(x + Width, Height / 2));
                                dc.DrawLine(Line_Normal, new Point(x + InnerWidthMargin, 0), new Point(x + InnerWidthMargin, Height));
                                dc.DrawLine(Line_Normal, new Point(x + Width - InnerWidthMargin, 0), new Point(x + Width - InnerWidthMargin, Height));
                                break;
                            // Plain and special cells are a single horizontal line across the full
                            // cell.
                            case LadderUnitModel.Shapes.HLine:
                            case LadderUnitModel.Shapes.Special:
                                dc.DrawLine(Line_Normal, new Point(x, Height / 2), new Point(x + Width, Height / 2));
                                break;
                        }

                        // Reset, so that a label from the previous column is never drawn again
                        // here.
                        formtext = null;
                        switch(u1.Type)
                        {
                            // Fixed short labels per unit type; arrows, "|" and the letter codes
                            // are drawn centred in the inner area.
                            case LadderUnitModel.Types.MEP:
                            case LadderUnitModel.Types.LDP:
                                formtext = GetText("↑");
                                break;
                            case LadderUnitModel.Types.MEF:
                            case LadderUnitModel.Types.LDF:
                                formtext = GetText("↓");
                                break;
                            case LadderUnitModel.Types.OUTIM:
                            case LadderUnitModel.Types.LDIIM:
                            case LadderUnitModel.Types.LDIM:
                                formtext = GetText("|");
                                break;
                            case LadderUnitModel.Types.SET:
                                formtext = GetText("S");
                                break;
                            case LadderUnitModel.Types.SETIM:
                                formtext = GetText("SI");
                                break;
                            case LadderUnitModel.Types.RST:
                                formtext = GetText("R");
                                break;
                            case LadderUnitModel.Types.RSTIM:
                                formtext = GetText("RI");
                                break;
                            case LadderUnitModel.Types.LDWEQ:
                                formtext = GetText("W=");
                                break;
                            case LadderUnitModel.Types.LDWNE:
                                formtext = GetText("W<>");
                                break;
                            case LadderUnitModel.Types.LDWLE:
                                formtext = GetText("W<=");
                                break;
                            case LadderUnitModel.Types.LDWGE:
                                formtext = GetText("W>=");
                                break;
                            case LadderUnitModel.Types.LDWL:
                                formtext = GetText("W<");
                                break;
                            case LadderUnitModel.Types.LDWG:
                                formtext = GetText("W>");
                                break;
                            case LadderUnitModel.Types.LDDEQ:
                                formtext = GetText("D=");
                                break;
                            case LadderUnitModel.Types.LDDNE:
                                formtext = GetText("D<>");
                                break;
                            case LadderUnitModel.Types.LDDLE:
                                formtext = GetText("D<=");
                                break;
                            case LadderUnitModel.Types.LDDGE:
                                formtext = GetText("D>=");
                                break;
                            case LadderUnitModel.Types.LDDL:
                                formtext = GetText("D<");
                                break;
                            case LadderUnitModel.Types.LDDG:
                                formtext = GetText("D>");
                                break;
                            case LadderUnitModel.Types.LDFEQ:
                                formtext = GetText("F=");
                                break;
                            case LadderUnitModel.Types.LDFNE:
                                formtext = GetText("F<>");
                                break;
                            case LadderUnitModel.Types.LDFLE:
                                formtext = GetText("F<=");
                                break;
                            case LadderUnitModel.Types.LDFGE:
                                formtext = GetText("F>=");
                                break;
                            case LadderUnitModel.Types.LDFL:
                                formtext = GetText("F<");
                                break;
                            case LadderUnitModel.Types.LDFG:
                                formtext = GetText("F>");
                                break;
                            // These two get no label here; they are drawn only with the "/"
                            // overlay below.
                            case LadderUnitModel.Types.LDI:
                            case LadderUnitModel.Types.INV:
                                break;
                            // Any other type is labelled only when it is drawn as an OutputRect,
                            // using its instruction name; other shapes stay unlabelled.
                            default:
                                if (u1.Shape == LadderUnitModel.Shapes.OutputRect)
                                    formtext = GetText(u1.InstName);
                                break;
                        }
                        if(formtext != null)
                        {
                            // OutputRect names may use the whole cell width from its left edge, on
                            // one line. Other labels are limited to InnerWidth and centred: a
                            // label 8 wide in a 24-wide area at margin 15 starts at x + 15 + 8 = x
                            // + 23.
                            if (u1.Shape == LadderUnitModel.Shapes.OutputRect)
                            {
                                formtext.MaxTextWidth = Width;
                                formtext.MaxLineCount = 1;
                                dc.DrawText(formtext, new Point(x, 0));
                            }
                            else
                            {
                                formtext.MaxTextWidth = InnerWidth;
                                formtext.MaxLineCount = 1;
                                dc.DrawText(formtext, new Point(x + InnerWidthMargin + (InnerWidth - formtext.Width) / 2, 0));
                            }
                        }
                        // Second pass: these types get a centred "/" on top of their symbol, so
                        // LDIIM shows both "|" and "/".
                        formtext = null;
                        switch (u1.Type)
                        {
                            case LadderUnitModel.Types.INV:
                            case LadderUnitModel.Types.LDIIM:
                            case LadderUnitModel.Types.LDI:
                                formtext = GetText("/");
                                break;
                        }
                        if (formtext != null)
                        {
                            formtext.MaxTextWidth = InnerWidth;
                            formtext.MaxLineCount = 1;
                            dc.DrawText(formtext, new Point(x + InnerWidthMargin + (InnerWidth - formtext.Width) / 2, 0));
                        }

                    }
                    // A vertical link at this position is drawn on the column's right edge. It
                    // runs from this row's midline down to the next row's midline, which lies half
                    // a row below this strip's Height.
                    LadderUnitModel u2 = network.GetVLine(i, Info.Row);
                    if (u2 != null)
                    {
                        dc.DrawLine(Line_Normal, new Point(Width * (i + 1), Height / 2), new Point(Width * (i + 1), Height / 2 * 3));
                    }
                }
            }
        }
    }
}
