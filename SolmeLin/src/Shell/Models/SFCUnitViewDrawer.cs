/*
 * Draws one SFC unit into this DrawingVisual. Update reopens the render context and, by the bits
 * of the draw mode, paints up to four layers in order: the unit's lines and symbols, its live ON
 * fills, its labels and expression boxes, and its comment text, so later layers sit on top of
 * earlier ones. Every coordinate is the unit's grid position (Core.X, Core.Y) times the cell size,
 * plus an offset from the layout constants. The cell is 150 by 150, and 450 wide when the unit is
 * in comment mode. State and jump units also draw an output block one cell width to the right,
 * joined to the symbol by a horizontal connector. The view model passed in supplies the model
 * through Core and the hover flags, and after Dispose clears it, Update draws nothing.
 */
using SolmeLin.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace SolmeLin.Shell.Models
{
    public class SFCUnitViewDrawer : DrawingVisual
    {
        /// <summary>
        /// A comma-separated family list: WPF takes glyphs from the second family when the first
        /// lacks them, such as CJK characters in comments.
        /// </summary>
        public static readonly FontFamily DefaultFontFamily = new FontFamily("Consolas,微软雅黑");
        public static readonly Brush DefaultFontColor = Brushes.Black;
        public static readonly Brush CommentFontColor = Brushes.DarkGreen;
        /// <summary>
        /// InfoFontColor marks the bold expression and output range in the comment text;
        /// AuxFontColor colours expression text, output operands and, through AuxPen, the output
        /// brackets, boxes and connectors.
        /// </summary>
        public static readonly Brush InfoFontColor = new SolidColorBrush(new Color() { A = 255, R = 19, G = 26, B = 93 });
        public static readonly Brush AuxFontColor = new SolidColorBrush(new Color() { A = 255, R = 66, G = 81, B = 179 });
        public static readonly Brush ErrorFontColor = Brushes.Red;
        /// <summary>
        /// LinePen draws the unit outlines and flow lines; HeavyPen is used only for the transition
        /// bars of a merge.
        /// </summary>
        public static readonly Pen LinePen = new Pen(Brushes.Black, 2);
        public static readonly Pen HeavyPen = new Pen(Brushes.Black, 4);
        public static readonly Pen AuxPen = new Pen(AuxFontColor, 2);
        /// <summary>
        /// ONBrush fills active states, jumps, outputs and true expressions in simulation or
        /// monitoring; OFFBrush is the normal expression box fill.
        /// </summary>
        public static readonly Brush ONBrush = Brushes.Green;
        public static readonly Brush OFFBrush = Brushes.White;
        /// <summary>
        /// Hover fill for an expression box or the output box, chosen from the view model's mouse
        /// flags.
        /// </summary>
        public static readonly Brush MouseOverBrush = new SolidColorBrush(new Color() { A = 255, R = 215, G = 209, B = 252 });
        public static readonly Brush ONForeground = Brushes.White;
        public static readonly Brush OFFForeground = Brushes.Black;

        /// <summary>
        /// The view model that owns this drawer; it supplies Core and the hover state (MouseTran,
        /// MouseTranFlag, MouseOutput) read by UpdateText, and is null after Dispose.
        /// </summary>
        private SFCUnitViewModel parent;
        /// <summary>
        /// Values are distinct bits so modes can be combined; Update tests each bit with HasFlag,
        /// e.g. Framework | Property (3) draws outlines, fills and labels but no comment text.
        /// </summary>
        public enum DrawMode
        {
            None = 0,
            Framework = 1,
            Property = 2,
            Comment = 4,
        }
        /// <summary>
        /// The layers that Update paints; the Mode property can change it between calls.
        /// </summary>
        private DrawMode mode;

        /// <summary>
        /// Cell size in pixels: 150 by 150, with 300 more width for the comment column when comment
        /// mode is on, giving 450.
        /// </summary>
        public const int UnitOriginWidth = 150;
        public const int UnitCommentWidth = 300;
        public const int UnitHeight = 150;

        /// <summary>
        /// Centre of the 150 by 150 symbol area, (75, 75); vertical flow lines run down this x.
        /// </summary>
        public const int LineCenterX = UnitOriginWidth / 2;
        public const int LineCenterY = UnitHeight / 2;

        /// <summary>
        /// The state square and the jump triangle's bounding box: 90 by 90 at (30, 30), so both
        /// span 30 to 120 on each axis.
        /// </summary>
        public const int RectTop = 30;
        public const int RectLeft = 30;
        public const int RectWidth = 90;
        public const int RectHeight = 90;

        /// <summary>
        /// The round-bracket band of an output: 90 by 30 at y 60 to 90, centred on y 75; the
        /// padding of 15 insets the ON fill inside it.
        /// </summary>
        public const int RoundTop = 60;
        public const int RoundLeft = RectLeft;
        public const int RoundWidth = RectWidth;
        public const int RoundHeight = 30;
        public const int RoundPadding = 15;

        /// <summary>
        /// The rectangular output box: 70 by 70 at y 40 to 110, also centred on y 75.
        /// </summary>
        public const int RectOutTop = 40;
        public const int RectOutLeft = RectLeft;
        public const int RectOutWidth = 70;
        public const int RectOutHeight = 70;

        /// <summary>
        /// Expression box origin within the cell, (25, 62); the box is 100 by 26, so it spans x 25
        /// to 125 and y 62 to 88, centred on the flow line at 75. TranEndX is also the right end of
        /// the merge transition bar.
        /// </summary>
        public const int TranStartX = RectLeft - 5;
        public const int TranEndX = 125;
        public const int TranEndXComment = 425;
        public const int TranStartY = 62;
        public const int TranEndY = 88;

        /// <summary>
        /// Output condition layout; UpdateText uses TranOutStartY (120) for both the x and the y of
        /// the condition box and TranOutMiddleX for the line that drops to it.
        /// </summary>
        public const int TranOutStartX = 120;
        public const int TranOutMiddleX = 160;
        public const int TranOutEndX = 220;
        public const int TranOutEndXComment = 320;
        public const int TranOutStartY = 120;
        public const int TranOutEndY = 146;

        /// <summary>
        /// Branch heights: the single bar at y 5 and the double bar at y 130 and 140.
        /// </summary>
        public const int OrBranchLineY = 5;
        public const int AndBranchLineY1 = 130;
        public const int AndBranchLineY2 = 140;

        /// <summary>
        /// Merge heights: the double bar at y 10 and 20 and the single bar at y 135.
        /// </summary>
        public const int AndMergeLineY1 = 10;
        public const int AndMergeLineY2 = 20;
        public const int OrMergeLineY = 135;

        /// <summary>
        /// Font sizes for labels, comments and output text; OutputMaxLine caps the output text
        /// block at four lines.
        /// </summary>
        public const int DefaultFontSize = 32;
        public const int CommentFontSize = 24;
        public const int CommentMargin = 4;
        public const int OutputFontSize = 24;
        public const int OutputMaxLine = 4;

        /// <summary>
        /// Only stores its arguments; nothing is drawn until Update is called.
        /// </summary>
        public SFCUnitViewDrawer(SFCUnitViewModel _parent, DrawMode _mode)
        {
            this.parent = _parent;
            this.mode = _mode;
        }
        /// <summary>
        /// Leaves Core null and the mode empty, so a later Update opens the render context, draws
        /// nothing and leaves the visual blank.
        /// </summary>
        public void Dispose()
        {
            this.parent = null;
            this.mode = DrawMode.None;
        }

        #region Property
        public SFCUnitViewModel ViewParent { get { return this.parent; } }
        /// <summary>
        /// Null-conditional, so it yields null after Dispose; the Update methods return early on
        /// that. UnitWidth, ActualX and ActualY read Core without a check, so they need a live
        /// parent.
        /// </summary>
        public SFCUnitModel Core { get { return this.parent?.Core; } }
        public DrawMode Mode { get { return this.mode; } set { this.mode = value; } }
        /// <summary>
        /// Static form of UnitWidth for a whole ladder, reading the ladder's comment flag instead
        /// of the unit's: 150, or 450 in comment mode.
        /// </summary>
        public static int GetUnitWidth(SFCLadderModel ladder)
        {
            return UnitOriginWidth + (ladder.IsCommentMode ? UnitCommentWidth : 0);
        }
        public int UnitWidth { get { return UnitOriginWidth + (this.Core.IsCommentMode ? UnitCommentWidth : 0); } }
        /// <summary>
        /// Pixel x of the cell's left edge, e.g. column 2 in comment mode gives 2 * 450 = 900.
        /// </summary>
        public int ActualX { get { return this.Core.X * UnitWidth; } }
        /// <summary>
        /// Pixel y of the cell's top edge; comment mode does not change row height, e.g. row 3
        /// gives 450.
        /// </summary>
        public int ActualY { get { return this.Core.Y * UnitHeight; } }
        #endregion

        #region Drawing
        /// <summary>
        /// Shared by every instance; AppendExpression clears it on entry and uses it so each
        /// operand's comment is written only once per expression.
        /// </summary>
        static HashSet<string> set = new HashSet<string>();

        /// <summary>
        /// Draws a pair of parentheses. The ellipse is as tall as twice the rect but clipped to it,
        /// so only its left and right arcs show. E.g. for a 90 by 30 band the radii are 43 and 30;
        /// at the band's top and bottom the arcs sit about 37 from centre, and at mid-height 43,
        /// which gives curved sides.
        /// </summary>
        private void DrawRoundBracket(DrawingContext ctx, Rect rect)
        {
            var center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            ctx.PushClip(new RectangleGeometry(rect));
            ctx.DrawEllipse(null, AuxPen, center, rect.Width / 2 - 2, rect.Height);
            ctx.Pop();
        }

        /// <summary>
        /// Draws a 100 by 26 expression box at (x, y) with centred text. The fill is hover or
        /// white, and turns green when the live value is true; the text shows the expression, a
        /// placeholder or an error marker.
        /// </summary>
        private void DrawExpression(DrawingContext ctx, SFCExpression expr, double x, double y, bool ismouseover)
        {
            Brush fill = OFFBrush;
            bool onFlag = false;
            if (ismouseover)
            {
                fill = MouseOverBrush;
            }
            // Values are only read outside Design mode; a true value overrides the hover fill and
            // turns the text white.
            if (this.Core.LadderMode != LadderModes.Design)
            {
                var val = expr?.Tree?.GetValue();
                if (val is Boolean && (bool)val)
                {
                    onFlag = true;
                    fill = ONBrush;
                }
            }
            ctx.DrawRoundedRectangle(
                            fill,
                            LinePen,
                            new Rect(x, y, 100, 26),
                            4, 4);
            // Placeholder text when there is no expression.
            string desc = "？";
            bool errorFlag = false;
            if (expr != null)
            {
                desc = expr.Text;
                // Any error replaces the text with a bold red "ERROR!".
                if (expr.Errors.Count() > 0)
                {
                    errorFlag = true;
                    desc = "ERROR!";
                }
                // Anything over 7 characters becomes an ellipsis to fit the box, e.g. "X0&&X1" (6)
                // is shown but "X0&&X1&&X2" (10) is not.
                if (desc.Length > 7)
                    desc = "···";
            }
            Typeface typeface = new Typeface(
                DefaultFontFamily,
                FontStyles.Normal,
                errorFlag ? FontWeights.Bold : FontWeights.Normal,
                FontStretches.Normal);
            // Font size 24; colour precedence is white when on, then red on error, then the aux
            // colour.
            FormattedText ft = new FormattedText(
                desc,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                typeface,
                DefaultFontSize - 8,
                onFlag ? Brushes.White : errorFlag ? ErrorFontColor : AuxFontColor);
            // x + 4 + 46 is x + 50, the middle of the 100-wide box, so subtracting half the text
            // width centres it.
            ctx.DrawText(
                ft,
                new Point(x + CommentMargin + 92 / 2 - ft.Width / 2, y));
        }

        /// <summary>
        /// Appends the expression's text as one line, then one "operand : comment" line for each
        /// operand. exprstart and exprend receive the range of the expression line only, newline
        /// included, for highlighting. E.g. on a 4-character builder, "X0&amp;&amp;X1" gives
        /// exprstart 4 and exprend 11.
        /// </summary>
        private void AppendExpression(StringBuilder sb, SFCExpression expr, ref int exprstart, ref int exprend)
        {
            exprstart = sb.Length;
            sb.Append(expr.Text);
            sb.Append("\n");
            exprend = sb.Length;
            // Reset because the set is static and holds names from the previous call.
            set.Clear();
            foreach (var val in expr.Atomics)
            {
                // Skips operands without a value, names already written, and empty comments.
                if (val.Value != null && !set.Contains(val.Atomics) && val.Value.Comment.Length != 0)
                {
                    set.Add(val.Atomics);
                    sb.Append(string.Format("{0} : {1}\n", val.Atomics, val.Value.Comment));
                }
            }
        }
        /// <summary>
        /// Tries to create the command's unit; a failure appends the exception message as one line,
        /// and success appends nothing. UpdateComment runs this for every command before any
        /// AppendOutputValue call, and both passes write into one builder.
        /// </summary>
        private void AppendOutputError(StringBuilder sb, SFCOutputCommand outcmd)
        {
            try
            {
                outcmd.UnitCreate();
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
                sb.Append("\n");
            }
        }
        /// <summary>
        /// Lists "ShowText : Comment" for each unique child of the command's unit that has a
        /// comment, then frees the unit. It writes nothing, and frees nothing, when Unit is null.
        /// </summary>
        private void AppendOutputValue(StringBuilder sb, SFCOutputCommand outcmd)
        {
            if (outcmd.Unit == null) return;
            foreach (var val in outcmd.Unit.UniqueChildren)
            {
                if (val.Comment.Length != 0)
                    sb.Append(string.Format("{0} : {1}\n", val.ShowText, val.Comment));
            }
            outcmd.UnitFree();
        }
        #endregion

        /// <summary>
        /// RenderOpen replaces the visual's previous content when the context is disposed, so each
        /// call redraws the whole unit.
        /// </summary>
        public void Update()
        {
            using (DrawingContext ctx = RenderOpen())
            {
                if (this.mode.HasFlag(DrawMode.Framework))
                    UpdateFramework(ctx);
                // The Property bit drives both the ON fills and the labels; the fills go first so
                // labels stay readable on green.
                if (this.mode.HasFlag(DrawMode.Property))
                    UpdateValue(ctx);
                if (this.mode.HasFlag(DrawMode.Property))
                    UpdateText(ctx);
                if (this.mode.HasFlag(DrawMode.Comment))
                    UpdateComment(ctx);
            }
        }

        /// <summary>
        /// Draws the outline for the unit's type; state and jump units then also draw their output
        /// shape and connector. The layout is relative to (ActualX, ActualY), except branch and
        /// merge children, which use their own columns.
        /// </summary>
        void UpdateFramework(DrawingContext context)
        {
            if (this.Core == null) return;
            switch (this.Core.Type)
            {
                // A plain vertical flow line through the whole cell.
                case SFCUnitModel.Types.Line:
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY),
                        new Point(ActualX + LineCenterX, ActualY + UnitHeight));
                    break;
                // State: stubs from y 0 to 30 and 120 to 150, with a 90 by 90 rounded square
                // between them.
                case SFCUnitModel.Types.State:
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY),
                        new Point(ActualX + LineCenterX, ActualY + RectTop));
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY + RectTop + RectHeight),
                        new Point(ActualX + LineCenterX, ActualY + UnitHeight));
                    context.DrawRoundedRectangle(
                        null,
                        LinePen,
                        new Rect(ActualX + RectLeft, ActualY + RectTop, RectWidth, RectWidth),
                        5, 5);
                    break;
                // Jump: stub from 0 to 30 and a downward triangle with corners (30, 30), (120, 30)
                // and (75, 120); no line continues below it.
                case SFCUnitModel.Types.Jump:
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY),
                        new Point(ActualX + LineCenterX, ActualY + RectTop));
                    context.DrawLine(LinePen,
                        new Point(ActualX + RectLeft, ActualY + RectTop),
                        new Point(ActualX + RectLeft + RectWidth, ActualY + RectTop));
                    context.DrawLine(LinePen,
                        new Point(ActualX + RectLeft + RectWidth, ActualY + RectTop),
                        new Point(ActualX + RectLeft + RectWidth / 2, ActualY + RectTop + RectWidth));
                    context.DrawLine(LinePen,
                        new Point(ActualX + RectLeft + RectWidth / 2, ActualY + RectTop + RectWidth),
                        new Point(ActualX + RectLeft, ActualY + RectTop));
                    break;
                // End: stub from 0 to 30, then two horizontal bars at y 30 and y 60 (RectTop +
                // RectLeft).
                case SFCUnitModel.Types.End:
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY),
                        new Point(ActualX + LineCenterX, ActualY + RectTop));
                    context.DrawLine(LinePen,
                        new Point(ActualX + RectLeft + RectWidth, ActualY + RectTop),
                        new Point(ActualX + RectLeft, ActualY + RectTop));
                    context.DrawLine(LinePen,
                        new Point(ActualX + RectLeft + RectWidth, ActualY + RectTop + RectLeft),
                        new Point(ActualX + RectLeft, ActualY + RectTop + RectLeft));
                    break;
                // Transform: only the flow line here; its expression box is drawn by UpdateText.
                case SFCUnitModel.Types.Transform:
                    context.DrawLine(LinePen,
                        new Point(ActualX + UnitOriginWidth / 2, ActualY),
                        new Point(ActualX + UnitOriginWidth / 2, ActualY + UnitHeight));
                    break;
                case SFCUnitModel.Types.Branch:
                    // The as-cast is dereferenced, so a unit typed Branch must be an
                    // SFCBranchModel.
                    var branchmodel = (this.Core as SFCBranchModel);
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY),
                        new Point(ActualX + LineCenterX, ActualY + OrBranchLineY));
                    // Column span to the right-most child. E.g. Core.X 1 with children at XStart 1
                    // and 3 gives 2, so the bar runs from 225 to 525 at width 150. Enumerable.Max
                    // throws on an empty sequence, so a branch needs at least one child.
                    var brancheslen = branchmodel.Children.Select(c => c.XStart).Max() - this.Core.X;
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY + OrBranchLineY),
                        new Point(ActualX + LineCenterX + brancheslen * UnitWidth, ActualY + OrBranchLineY));
                    // Child lines use XStart * UnitWidth directly rather than ActualX, so they
                    // land in each child's own column.
                    foreach (var branch in (this.Core as SFCBranchModel).Children)
                    {
                        context.DrawLine(LinePen,
                            new Point(branch.XStart * UnitWidth + LineCenterX, ActualY + OrBranchLineY),
                            new Point(branch.XStart * UnitWidth + LineCenterX, ActualY + AndBranchLineY1));
                        // The double bar at y 130 and 140 spans the child's columns from XStart to
                        // XEnd.
                        context.DrawLine(LinePen,
                            new Point(branch.XStart * UnitWidth + LineCenterX, ActualY + AndBranchLineY1),
                            new Point(branch.XEnd * UnitWidth + LineCenterX, ActualY + AndBranchLineY1));
                        context.DrawLine(LinePen,
                            new Point(branch.XStart * UnitWidth + LineCenterX, ActualY + AndBranchLineY2),
                            new Point(branch.XEnd * UnitWidth + LineCenterX, ActualY + AndBranchLineY2));
                        // Each parallel child gets a drop from the double bar to the bottom of the
                        // cell.
                        foreach (var andbranch in branch.Children)
                        {
                            context.DrawLine(LinePen,
                                new Point(andbranch.X * UnitWidth + LineCenterX, ActualY + AndBranchLineY1),
                                new Point(andbranch.X * UnitWidth + LineCenterX, ActualY + UnitHeight));
                        }
                    }
                    break;
                case SFCUnitModel.Types.Merge:
                    // Same casting and non-empty rule as the branch case, with SFCMergeModel.
                    var mergemodel = (this.Core as SFCMergeModel);
                    // Merge: the outlet stub runs from the single bar at y 135 to the bottom of
                    // the cell.
                    context.DrawLine(LinePen,
                        new Point(ActualX + UnitOriginWidth / 2, ActualY + OrMergeLineY),
                        new Point(ActualX + UnitOriginWidth / 2, ActualY + UnitHeight));
                    var mergelen = mergemodel.Children.Select(c => c.XStart).Max() - this.Core.X;
                    context.DrawLine(LinePen,
                        new Point(ActualX + LineCenterX, ActualY + OrMergeLineY),
                        new Point(ActualX + LineCenterX + mergelen * UnitWidth, ActualY + OrMergeLineY));
                    foreach (var merge in mergemodel.Children)
                    {
                        // Each child's line rises from the single bar at y 135 to the double bar
                        // at y 10.
                        context.DrawLine(LinePen,
                            new Point(merge.XStart * UnitWidth + LineCenterX, ActualY + OrMergeLineY),
                            new Point(merge.XStart * UnitWidth + LineCenterX, ActualY + AndMergeLineY1));

                        // Heavy transition bar at y 75, from 25 to 125 in the child's column,
                        // behind the expression box that UpdateText draws there.
                        context.DrawLine(HeavyPen,
                            new Point(merge.XStart * UnitWidth + TranStartX, ActualY + UnitHeight / 2),
                            new Point(merge.XStart * UnitWidth + TranEndX, ActualY + UnitHeight / 2));

                        context.DrawLine(LinePen,
                            new Point(merge.XStart * UnitWidth + LineCenterX, ActualY + AndMergeLineY1),
                            new Point(merge.XEnd * UnitWidth + LineCenterX, ActualY + AndMergeLineY1));
                        context.DrawLine(LinePen,
                            new Point(merge.XStart * UnitWidth + LineCenterX, ActualY + AndMergeLineY2),
                            new Point(merge.XEnd * UnitWidth + LineCenterX, ActualY + AndMergeLineY2));
                        // Each parallel child comes down from the top of the cell to the lower
                        // line of the double bar at y 20.
                        foreach (var andmerge in merge.Children)
                        {
                            context.DrawLine(LinePen,
                                new Point(andmerge.X * UnitWidth + LineCenterX, ActualY),
                                new Point(andmerge.X * UnitWidth + LineCenterX, ActualY + AndMergeLineY2));
                        }
                    }
                    break;
            }

            // Output block: a connector from the symbol's right side to a shape one cell width to
            // the right, a round bracket for a single set-type command and a rectangle otherwise.
            if(this.Core.Type == SFCUnitModel.Types.State || this.Core.Type == SFCUnitModel.Types.Jump)
            {
                {
                    // Defaults: start at the square's right edge (120, 75); end at x 30 of the
                    // next cell, e.g. ActualX + 180, or ActualX + 480 in comment mode.
                    double x1 = ActualX + RoundLeft + RoundWidth;
                    var y1 = ActualY + RoundTop + RoundHeight / 2;
                    var x2 = ActualX + UnitWidth + RoundLeft;
                    var y2 = y1;
                    // rectout is the 90 by 30 bracket band; rectoutcond is the 70 by 70 box.
                    var rectout = new Rect(x2, ActualY + RoundTop, RoundWidth, RoundHeight);
                    var rectoutcond = new Rect(x2, ActualY + RectOutTop, RectOutWidth, RectOutHeight);
                    if (this.Core.Outputs.Count() != 0)
                    {
                        if (this.Core.Outputs.Count() == 1)
                        {
                            var output = this.Core.Outputs.FirstOrDefault();
                            switch(this.Core.Type)
                            {
                                case SFCUnitModel.Types.State:
                                    x1 = ActualX + RoundLeft + RoundWidth;
                                    break;
                                case SFCUnitModel.Types.Jump:
                                    // Moves the start onto the triangle's sloping edge: at y 75
                                    // the edge from (120, 30) to (75, 120) is at 120 - 45 * 45 /
                                    // 90 = 97.5 = 30 + 90 * 3 / 4.
                                    x1 = ActualX + RoundLeft + RoundWidth * 3 / 4.0;
                                    break;
                            }
                            if (output.Outputs.Count() == 1)
                            {
                                string cond = output.Outputs.FirstOrDefault().Args[0];
                                // These five names get the bracket; UpdateText sets curFlag for
                                // the same five, so its text layout matches this shape, and the
                                // lists should change together. Args[0] is read here, so each
                                // command needs at least one argument.
                                if (cond == "OUT" || cond == "SET" || cond == "RST"
                                    || cond == "SETIM" || cond == "RSTIM")
                                    DrawRoundBracket(context, rectout);
                                else
                                    context.DrawRectangle(null, AuxPen, rectoutcond);
                            }
                            else
                            {
                                //Draw Rect
                                context.DrawRectangle(
                                    null,
                                    AuxPen,
                                    rectoutcond);
                            }
                        }
                        else
                        {
                            //Draw Rect
                            context.DrawRectangle(
                                    null,
                                    AuxPen,
                                    rectoutcond);
                        }
                    }
                    // The connector is drawn only when the unit has an output group.
                    if (this.Core.Outputs.Count() > 0)
                    { 
                        context.DrawLine(AuxPen,
                            new Point(x1, y1),
                            new Point(x2, y2));
                    }
                }
            }
        }

        /// <summary>
        /// Paints green live-state fills, only in simulating or monitoring mode, over the outline
        /// drawn by UpdateFramework.
        /// </summary>
        void UpdateValue(DrawingContext context)
        {
            if (this.Core == null) return;
            if (this.Core.LadderMode != LadderModes.Simulating && this.Core.LadderMode != LadderModes.Monitoring) return;

            // Fills the whole 90 by 90 square with no pen, covering the inner half of the outline
            // stroke.
            if (this.Core is SFCStateModel && (this.Core as SFCStateModel).IsON)
            {
                context.DrawRectangle(
                    ONBrush, null,
                    new Rect(ActualX + RectLeft, ActualY + RectTop, RectWidth, RectWidth));
            }
            if (this.Core is SFCJumpModel && (this.Core as SFCJumpModel).IsON)
            {
                // The same three corners as the outline in UpdateFramework, as a closed, filled
                // figure.
                StreamGeometry geo = new StreamGeometry();

                using (var io = geo.Open())
                {
                    io.BeginFigure(new Point(ActualX + RectLeft, ActualY + RectTop), true, true);
                    io.LineTo(new Point(ActualX + RectLeft + RectWidth, ActualY + RectTop), true, true);
                    io.LineTo(new Point(ActualX + RectLeft + RectWidth / 2, ActualY + RectTop + RectWidth), true, true);
                }

                context.DrawGeometry(
                    ONBrush, null,
                    geo);
            }
            // An output is lit only in the single-group, single-command case, and only for OUT,
            // SET and RST.
            if (this.Core.Outputs.Count() == 1 && this.Core.Outputs[0].Outputs.Count() == 1)
            {
                var outcmd = this.Core.Outputs[0].Outputs[0];
                var unit = outcmd?.Unit;
                switch (outcmd.InstType)
                {
                    case LadderUnitModel.Types.OUT:
                    case LadderUnitModel.Types.SET:
                    case LadderUnitModel.Types.RST:
                        // The output counts as on when the first child's stored value prints as
                        // "1".
                        if (unit != null && unit.Children[0].Store.Value.ToString().Equals("1"))
                        {
                            // A 60 by 30 fill at x2 + 15, which leaves 15 on each side inside the
                            // 90-wide bracket band.
                            context.DrawRectangle(
                                ONBrush, null,
                                new Rect(ActualX + UnitWidth + RoundLeft + RoundPadding, ActualY + RoundTop, RoundWidth * 2 / 3, RoundWidth / 3));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the state or jump label, the expression boxes of transforms, branches and merges,
        /// and the text of the output block with its optional condition box.
        /// </summary>
        void UpdateText(DrawingContext context)
        {
            if (this.Core == null) return;
            Typeface def = new Typeface(DefaultFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Typeface bold = new Typeface(DefaultFontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

            string text = null;
            FormattedText ftext = null;

            switch (this.Core.Type)
            {
                case SFCUnitModel.Types.State:
                    var state = this.Core as SFCStateModel;
                    // Label text, e.g. SID 12 gives "S12"; a jump is labelled the same way from
                    // JID.
                    text = string.Format("S{0:d}", state.SID);
                    break;
                case SFCUnitModel.Types.Jump:
                    var jump = this.Core as SFCJumpModel;
                    text = string.Format("S{0:d}", jump.JID);
                    break;
                case SFCUnitModel.Types.Transform:
                    // Transforms draw only their expression box, highlighted on MouseTran, and
                    // return before the label code.
                    if (this.Core is SFCTransformModel)
                    {
                        var tran = this.Core as SFCTransformModel;
                        DrawExpression(context, tran?.Expr, ActualX + TranStartX, ActualY + TranStartY, parent.MouseTran);
                    }
                    return;
                case SFCUnitModel.Types.Branch:
                    if (this.Core is SFCBranchModel)
                    {
                        var branch = this.Core as SFCBranchModel;
                        // MouseTranFlag holds the index of the hovered child, so only that child's
                        // box gets the hover fill.
                        for (int i = 0; i < branch.Children.Count(); ++i)
                        {
                            var child = branch.Children[i];
                            DrawExpression(context, child?.Expr, child.XStart * UnitWidth + TranStartX, ActualY + TranStartY, parent.MouseTran && parent.MouseTranFlag == i);
                        }
                    }
                    return;
                case SFCUnitModel.Types.Merge:
                    if (this.Core is SFCMergeModel)
                    {
                        var merge = this.Core as SFCMergeModel;
                        for (int i = 0; i < merge.Children.Count(); ++i)
                        {
                            var child = merge.Children[i];
                            DrawExpression(context, child?.Expr, child.XStart * UnitWidth + TranStartX, ActualY + TranStartY, parent.MouseTran && parent.MouseTranFlag == i);
                        }
                    }
                    return;
                // Line and End units have no text.
                default:
                    return;
            }
            ftext = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                def, DefaultFontSize,
                DefaultFontColor);
            context.DrawText(
                ftext,
                new Point(
                    ActualX + LineCenterX - DefaultFontSize * text.Length / 4,
                    ActualY + LineCenterY - DefaultFontSize / 2 - (this.Core.Type == SFCUnitModel.Types.Jump ? UnitCommentWidth / 10 : AndMergeLineY1)));

            if (this.Core.Type == SFCUnitModel.Types.State || this.Core.Type == SFCUnitModel.Types.Jump)
            {
                StringBuilder outputText = new StringBuilder();
                string stepText = null;
                string condText = null;
                string valueText = null;
                bool curFlag = false;
                // Chooses the output texts: "?" for a group with no commands, an ellipsis for
                // several commands or groups, else text from the one command's arguments.
                if (this.Core.Outputs.Count() != 0)
                {
                    if (this.Core.Outputs.Count() == 1)
                    {
                        var output = this.Core.Outputs.FirstOrDefault();
                        if (output.Outputs.Count() == 0)
                            stepText = "?";
                        else if (output.Outputs.Count() == 1)
                        {
                            var outcmd = output.Outputs.FirstOrDefault();
                            switch (outcmd.Args[0])
                            {
                                // OUT shows only its operand above the bracket, with no step text.
                                case "OUT":
                                    if (outcmd.Args.Length > 1)
                                    {
                                        condText = outcmd.Args[1];
                                    }
                                    curFlag = true;
                                    break;
                                // The set and reset commands show the command name inside the
                                // bracket, the operand above and an optional third argument below.
                                case "SET":
                                case "SETIM":
                                case "RST":
                                case "RSTIM":
                                    stepText = outcmd.Args[0];
                                    if (outcmd.Args.Length > 1)
                                    {
                                        condText = outcmd.Args[1];
                                    }
                                    if (outcmd.Args.Length > 2)
                                    {
                                        valueText = outcmd.Args[2];
                                    }
                                    curFlag = true;
                                    break;
                                // Any other command uses the rectangle layout (curFlag false) with
                                // name, operand and value stacked inside the box.
                                default:
                                    stepText = outcmd.Args[0];
                                    if (outcmd.Args.Length > 1)
                                    {
                                        condText = outcmd.Args[1];
                                    }
                                    if (outcmd.Args.Length > 2)
                                    {
                                        valueText = outcmd.Args[2];
                                    }
                                    break;
                            }
                        }
                        else
                            stepText = "···";
                    }
                    else
                        stepText = "···";
                }
                if (this.Core.Outputs.Count() > 0)
                {
                    // The hover fill always covers the rectangle bounds, whichever shape was
                    // drawn.
                    if (parent.MouseOutput)
                    {
                        var outputrect =
                            new Rect(ActualX + UnitWidth + RoundLeft, ActualY + RectOutTop, RectOutWidth, RectOutHeight);
                        context.DrawRectangle(
                                    MouseOverBrush, AuxPen,
                                    outputrect);
                    }
                    if (stepText != null)
                    {
                        ftext = new FormattedText(
                            stepText,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            bold, 24,
                            DefaultFontColor);
                        // Bracket layout: centred on ActualX + UnitWidth + 75, the bracket's
                        // middle (x2 + 45), at y 63 inside the band from 60 to 90. Rectangle
                        // layout: centred on x2 + 35, the middle of the 70-wide box.
                        if (curFlag)
                            context.DrawText(
                                ftext,
                                new Point(
                                    ActualX + UnitWidth + LineCenterX - ftext.Width / 2,
                                    ActualY + LineCenterY - 12));
                        else
                            context.DrawText(
                                ftext,
                                new Point(
                                    ActualX + UnitWidth + RoundLeft + RectOutWidth / 2 - ftext.Width / 2,
                                    ActualY + LineCenterY - 12));
                    }
                    // The operand sits above the bracket at y 60 - 24 - 4 = 32, or near the box
                    // top at 75 - 36 - 1 = 38.
                    if (condText != null)
                    {
                        ftext = new FormattedText(
                            condText,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            def, 24,
                            AuxFontColor);
                        if (curFlag)
                            context.DrawText(
                                ftext,
                                new Point(
                                    ActualX + UnitWidth + LineCenterX - ftext.Width / 2,
                                    ActualY + RoundTop - OutputFontSize - CommentMargin));
                        else
                            context.DrawText(
                                ftext,
                                new Point(
                                    ActualX + UnitWidth + RoundLeft + RectOutWidth / 2 - ftext.Width / 2,
                                    ActualY + LineCenterY - CommentFontSize * 3 / 2 - CommentMargin / 4));
                    }
                    // The third argument sits below the bracket at y 60 + 30 + 4 = 94, or in the
                    // box's lower part at 75 + 12 + 1 = 88.
                    if (valueText != null)
                    {
                        ftext = new FormattedText(
                            valueText,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            def, 24,
                            AuxFontColor);
                        if (curFlag)
                            context.DrawText(
                                ftext,
                                new Point(
                                    ActualX + UnitWidth + LineCenterX - ftext.Width / 2,
                                    ActualY + RoundTop + RoundHeight + CommentMargin));
                        else
                            context.DrawText(
                                ftext,
                                new Point(
                                    ActualX + UnitWidth + RoundLeft + RectOutWidth / 2 - ftext.Width / 2,
                                    ActualY + LineCenterY + CommentFontSize / 2 + CommentMargin / 4));
                    }
                    if (outputText.Length > 0)
                    {
                        ftext = new FormattedText(
                            outputText.ToString(),
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            def,
                            OutputFontSize,
                            AuxFontColor);
                        ftext.MaxLineCount = OutputMaxLine;
                        context.DrawText(
                            ftext,
                            new Point(
                                ActualX + UnitWidth + RoundLeft + CommentMargin,
                                ActualY + RectTop));
                    }
                    // A condition is drawn only for a single output group with non-empty condition
                    // text.
                    if (this.Core.Outputs.Count() == 1)
                    {
                        var output = this.Core.Outputs[0];
                        if (output.Condition != null && output.Condition.Text.Length > 0)
                        {
                            // A drop at x 160 from the connector at y 75 down to the condition
                            // box, which starts at (120, 120) and shares the MouseTran hover with
                            // transitions.
                            context.DrawLine(AuxPen,
                                new Point(ActualX + TranOutMiddleX, ActualY + UnitOriginWidth / 2),
                                new Point(ActualX + TranOutMiddleX, ActualY + TranOutStartY));
                            DrawExpression(context, output.Condition,
                                ActualX + TranOutStartY, ActualY + TranOutStartY, parent.MouseTran);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Draws up to three comment blocks in comment mode. The first, beside the symbol, holds
        /// the unit comment, the expression in its own column and one line per output group; the
        /// second, beside the output block, holds create errors in red and operand comments; the
        /// third, for branches and merges, holds each other child's expression in that child's
        /// column.
        /// </summary>
        void UpdateComment(DrawingContext context)
        {
            if (this.Core == null) return;
            if (this.Core.IsCommentMode == false) return;
            StringBuilder sb = new StringBuilder();
            string comment = this.Core.Comment;
            sb.Append(comment);
            sb.Append("\n");
            // With no expression, the highlight starts just after the comment line; stailend 0
            // leaves it empty until an expression or output line sets it.
            int stailstart = sb.Length, stailend = 0;
            if (this.Core is SFCTransformModel)
            {
                var trans = this.Core as SFCTransformModel;
                if (trans.Expr != null)
                    AppendExpression(sb, trans.Expr, ref stailstart, ref stailend);
            }
            if (this.Core is SFCBranchModel)
            {
                var branch = this.Core as SFCBranchModel;
                // Only the first child, and only when it sits in this unit's own column; children
                // in other columns are drawn in the third block. FirstOrDefault gives null for no
                // children, which the next line dereferences, so a child is required.
                var orbranch = branch.Children.FirstOrDefault();
                if (orbranch.XStart == branch.X && orbranch.Expr != null)
                {
                    AppendExpression(sb, orbranch.Expr, ref stailstart, ref stailend);
                }
            }
            if (this.Core is SFCMergeModel)
            {
                var merge = this.Core as SFCMergeModel;
                var ormerge = merge.Children.FirstOrDefault();
                if (ormerge.XStart == merge.X && ormerge.Expr != null)
                {
                    AppendExpression(sb, ormerge.Expr, ref stailstart, ref stailend);
                }
            }

            // One line per group, "condition => cmd, cmd, ". stailend moves to the end each time,
            // so the bold range runs from the expression, or from after the comment, through the
            // last output line.
            foreach (var output in this.Core.Outputs)
            {
                if (output.Condition != null && output.Condition.Text.Length > 0)
                {
                    sb.Append(output.Condition.Text);
                    sb.Append(" => ");
                }
                foreach (var outcmd in output.Outputs)
                {
                    sb.Append(outcmd.Command);
                    sb.Append(", ");
                }
                sb.Append("\n");
                stailend = sb.Length;
            }

            int oerrorstart = sb.Length, oerrorend = sb.Length;

            Typeface def = new Typeface(DefaultFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            FormattedText ftext = new FormattedText(
                sb.ToString(),
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                def, CommentFontSize - 1,
                CommentFontColor);
            // At most 6 lines, 292 pixels wide, trimmed with an ellipsis at the character where
            // text overflows.
            ftext.MaxLineCount = 6;
            ftext.MaxTextWidth = UnitCommentWidth - 8;
            ftext.Trimming = TextTrimming.CharacterEllipsis;
            // Applied only for a non-empty range, e.g. no expression and no outputs leaves
            // stailend 0 and skips it.
            if (stailstart < sb.Length && stailstart < stailend)
            {
                ftext.SetForegroundBrush(InfoFontColor, stailstart, stailend - stailstart);
                ftext.SetFontWeight(FontWeights.Bold, stailstart, stailend - stailstart);
            }
            if (oerrorstart < sb.Length && oerrorstart < oerrorend)
            {
                ftext.SetForegroundBrush(ErrorFontColor, oerrorstart, oerrorend - oerrorstart);
            }
            // Placed in the comment column just right of the 150-wide symbol area.
            context.DrawText(
                ftext,
                new Point(
                    ActualX + UnitOriginWidth + CommentMargin,
                    ActualY + CommentMargin));


            // Second block, for the output cell; its start and end are reset so nothing in it is
            // bolded.
            sb = new StringBuilder();
            stailstart = sb.Length;
            stailend = sb.Length;
            oerrorstart = sb.Length;
            foreach (var output in this.Core.Outputs)
            {
                foreach (var outcmd in output.Outputs)
                {
                    AppendOutputError(sb, outcmd);
                }
            }
            // Every error message comes before the operand comments, so [0, oerrorend) is exactly
            // the red range.
            oerrorend = sb.Length;
            foreach (var output in this.Core.Outputs)
            {
                foreach (var outcmd in output.Outputs)
                {
                    AppendOutputValue(sb, outcmd);
                }
            }


            ftext = new FormattedText(
                sb.ToString(),
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                def, CommentFontSize - 1,
                CommentFontColor);
            ftext.MaxLineCount = 5;
            ftext.MaxTextWidth = UnitCommentWidth - 8;
            ftext.Trimming = TextTrimming.CharacterEllipsis;
            if (stailstart < sb.Length && stailstart < stailend)
            {
                ftext.SetForegroundBrush(InfoFontColor, stailstart, stailend - stailstart);
                ftext.SetFontWeight(FontWeights.Bold, stailstart, stailend - stailstart);
            }
            if (oerrorstart < sb.Length && oerrorstart < oerrorend)
            {
                ftext.SetForegroundBrush(ErrorFontColor, oerrorstart, oerrorend - oerrorstart);
            }
            // x = ActualX + UnitWidth + 154 puts this block in the comment column of the output
            // cell to the right.
            context.DrawText(
                ftext,
                new Point(
                    ActualX + UnitWidth + UnitOriginWidth + CommentMargin,
                    ActualY + CommentMargin));
            if (this.Core is Core.Models.SFCBranchModel)
            {
                // Children right of the unit's own column each get their expression drawn in their
                // own column's comment area.
                foreach(var orbranch in (this.Core as Core.Models.SFCBranchModel).Children)
                {
                    if(orbranch.XStart > this.Core.X && orbranch.Expr != null)
                    {
                        sb = new StringBuilder();
                        // AppendExpression sets stailstart to 0 and stailend to just past the
                        // expression line, so only that line is bolded.
                        AppendExpression(sb, orbranch.Expr, ref stailstart, ref stailend);
                        ftext = new FormattedText(
                            sb.ToString(),
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            def, CommentFontSize - 1,
                            CommentFontColor);
                        ftext.MaxLineCount = 5;
                        ftext.MaxTextWidth = UnitCommentWidth - 8;
                        ftext.Trimming = TextTrimming.CharacterEllipsis;
                        if (stailstart < sb.Length && stailstart < stailend)
                        {
                            ftext.SetForegroundBrush(InfoFontColor, stailstart, stailend - stailstart);
                            ftext.SetFontWeight(FontWeights.Bold, stailstart, stailend - stailstart);
                        }
                        context.DrawText(
                            ftext,
                            new Point(
                                ActualX + UnitWidth * (orbranch.XStart - this.Core.X) + UnitOriginWidth + CommentMargin,
                                ActualY + CommentMargin));
                    }
                }
            }
            if (this.Core is Core.Models.SFCMergeModel)
            {
                foreach (var ormerge in (this.Core as Core.Models.SFCMergeModel).Children)
                {
                    // For a merge, every child outside the unit's own column is drawn this way, on
                    // either side of it.
                    if (ormerge.XStart != this.Core.X && ormerge.Expr != null)
                    {
                        sb = new StringBuilder();
                        AppendExpression(sb, ormerge.Expr, ref stailstart, ref stailend);
                        ftext = new FormattedText(
                            sb.ToString(),
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            def, CommentFontSize - 1,
                            CommentFontColor);
                        ftext.MaxLineCount = 5;
                        ftext.MaxTextWidth = UnitCommentWidth - 8;
                        ftext.Trimming = TextTrimming.CharacterEllipsis;
                        if (stailstart < sb.Length && stailstart < stailend)
                        {
                            ftext.SetForegroundBrush(InfoFontColor, stailstart, stailend - stailstart);
                            ftext.SetFontWeight(FontWeights.Bold, stailstart, stailend - stailstart);
                        }
                        context.DrawText(
                            ftext,
                            new Point(
                                ActualX + UnitWidth * (ormerge.XStart - this.Core.X) + UnitOriginWidth + CommentMargin,
                                ActualY + CommentMargin));
                    }
                }
            }
        }
    }
}
