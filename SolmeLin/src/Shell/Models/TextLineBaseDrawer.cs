/*
 * Renders one horizontal line of a ladder-diagram text view into a WPF DrawingVisual. What it
 * draws depends on Info.Type: a diagram or network title with expand triangle, name, brief and
 * comment; a placeholder new-network title; a row of ladder units with wires, symbols and vertical
 * links; or the closing rule. Layout sizes are static values measured from sample strings in the
 * current fonts and cached in static FormattedText fields until InvalidateText or an IsDemoMode
 * change clears them. MoveTo converts a block index into a vertical offset from this drawer's own
 * block, so content owned by another block of the same item lines up. Nothing appears until Update
 * runs.
 */
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Global;
using SolmeLin.Shell.Managers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A drawer is bound to one TextLineBaseView for its lifetime. Update throws away and rebuilds
    /// the whole drawing from the view's current Info, so callers repaint simply by calling Update
    /// again after state changes.
    /// </summary>
    public class TextLineBaseDrawer : DrawingVisual
    {
        #region Size_Constants
        /// <summary>
        /// Title margins are in device-independent units. MarginUp is the y of a title name. It is
        /// also added to the height of block 0 when MoveTo walks title lines, so the two stay
        /// consistent.
        /// </summary>
        public static readonly double Title_MarginUp = 2;
        public static readonly double Title_MarginDown = 2;
        public static readonly double Title_MarginLeft = 0;
        public static readonly double Title_MarginRight = 5;
        public static readonly Pen Title_BorderPen = new Pen(System.Windows.Media.Brushes.Gray, 0.75);
        public static readonly double Title_DiagramLeft = 0;
        /// <summary>
        /// Colours are ARGB, and alpha 0xFF makes these title backgrounds fully opaque.
        /// </summary>
        public static readonly Brush Title_DiagramBackground = new SolidColorBrush(Color.FromArgb(0xFF, 0xD8, 0xB0, 0xA0));
        /// <summary>
        /// Network titles are indented this far to the right of Left_Width, while diagram titles
        /// start at Title_DiagramLeft. Every network-title x in Update includes this offset.
        /// </summary>
        public static readonly double Title_NetworkLeft = 16;
        /// <summary>
        /// Fixed column for the network name. Update draws the brief text starting this far to the
        /// right of the name's x, and Title_NetworkBriefWidth subtracts it.
        /// </summary>
        public static readonly double Title_NetworkNameWidth = 160;
        public static readonly Brush Title_NetworkBackground = new SolidColorBrush(Color.FromArgb(0xFF, 0xA0, 0xB0, 0xD8));
        public static readonly Brush Title_NetworkBackground_Masked = new SolidColorBrush(Color.FromArgb(0xFF, 0xE0, 0xE0, 0xE0));
        public static readonly Brush Title_TextBrush_Mask = System.Windows.Media.Brushes.Gray;
        /// <summary>
        /// Space reserved left of title text for the expand triangle. Name text starts after it,
        /// and Title_NetworkWidth includes it.
        /// </summary>
        public static readonly double Title_ExpandWidth = 24;

        /// <summary>
        /// Gutter to the left of the unit grid. Every unit and wire x coordinate in Update starts
        /// from Left_Width.
        /// </summary>
        public static readonly double Left_Width = 24;
        public static readonly double Left_RectWidth = 16;

        /// <summary>
        /// Contributes only to All_Width in this class.
        /// </summary>
        public static readonly double Right_Width = 24;

        /// <summary>
        /// Added once above and once below the value blocks in Unit_Height. MarginUp is also the
        /// extra height of block 0 when MoveTo walks a unit line.
        /// </summary>
        public static readonly double Unit_MarginUp = 2;
        public static readonly double Unit_MarginDown = 2;

        /// <summary>
        /// The horizontal margins widen the last, wider column in UnitOut_Width. The vertical ones
        /// shrink UnitOut_InHeight below Unit_Height.
        /// </summary>
        public static readonly double UnitOut_MarginLeft = 5;
        public static readonly double UnitOut_MarginRight = 5;
        public static readonly double UnitOut_MarginUp = 1;
        public static readonly double UnitOut_MarginDown = 1;
        public static readonly Brush UnitOut_Brush = new SolidColorBrush(Color.FromArgb(0xFF, 0xF1, 0xF3, 0xEC));
        public static readonly Brush UnitOut_Brush_Mask = System.Windows.Media.Brushes.White;
        public static readonly Brush Unit_TextBrush_Mask = System.Windows.Media.Brushes.LightGray;

        public static readonly string[] BIT_0_SHOWS = new string[] { "0", "OFF", "FALSE" };
        public static readonly string[] BIT_1_SHOWS = new string[] { "1", "ON",  "TRUE"  };

        /// <summary>
        /// A null brush in WPF drawing means no fill, so an OFF center has no background.
        /// </summary>
        public static readonly Brush Unit_CenterBrush_OFF = null;
        public static readonly Brush Unit_CenterBrush_ON = System.Windows.Media.Brushes.LightGreen;
        public static readonly Brush Unit_CenterBrush_Unknown = System.Windows.Media.Brushes.LightBlue;
        public static readonly Brush Unit_CenterBrush_Error = System.Windows.Media.Brushes.OrangeRed;

        /// <summary>
        /// Alpha 0x80 makes the breakpoint fills half transparent, so content under them stays
        /// visible.
        /// </summary>
        public static readonly Brush Unit_BreakpointBrush = new SolidColorBrush(Color.FromArgb(0x80, 0xF4, 0xA0, 0xA0));
        public static readonly Brush Unit_BreakpointBrush_Cursor = new SolidColorBrush(Color.FromArgb(0x80, 0xDA, 0xD3, 0x89));
        /// <summary>
        /// Static field initializers run in textual order, so Unit_BreakpointBrush must stay
        /// declared above this pen, or the pen would be built from a null brush.
        /// </summary>
        public static readonly Pen Unit_BreakpointPen_Unactive = new Pen(Unit_BreakpointBrush, 2);

        /// <summary>
        /// The four wire pens pair with the four StreamGeometry buckets in Update. Normal is for
        /// used, unchanged units, Modify for new ones, Error when the origin instruction reports
        /// STATUS_ERROR, and Mask for unused ones.
        /// </summary>
        public static readonly Pen Line_Normal = new Pen(System.Windows.Media.Brushes.Black, 1.2);
        public static readonly Pen Line_Modify = new Pen(System.Windows.Media.Brushes.Green, 1.8);
        public static readonly Pen Line_Error = new Pen(System.Windows.Media.Brushes.Red, 1.8);
        public static readonly Pen Line_Mask = new Pen(System.Windows.Media.Brushes.LightGray, 1.2);

        /// <summary>
        /// Line_Side draws the horizontal rule of an EndOfItems line.
        /// </summary>
        public static readonly Pen Line_Side = new Pen(System.Windows.Media.Brushes.Gray, 1);
        public static readonly Pen Line_Underline = new Pen(System.Windows.Media.Brushes.LightGray, 1);
        public static readonly Pen Line_Heavy = new Pen(System.Windows.Media.Brushes.Black, 1.5);
        public static readonly Pen Line_Pulse = new Pen(System.Windows.Media.Brushes.DarkBlue, 3);

        public static readonly double Expand_Left = 2;
        public static readonly double Expand_Top = 2;
        public static readonly double Expand_Width = 14;
        public static readonly double Expand_InnerMargin = 2;
        /// <summary>
        /// The 0x3F alpha keeps this hover tint faint over the left side.
        /// </summary>
        public static readonly Brush ExpandBrush_Leftside_MouseIn = new SolidColorBrush(Color.FromArgb(0x3F, 0x00, 0x7A, 0xCC));
        public static readonly Brush ExpandBrush_Collapsed = new SolidColorBrush(Color.FromArgb( 0xFF, 0xE4, 0xE4, 0xE4));
        public static readonly Brush ExpandBrush_MouseIn   = new SolidColorBrush(Color.FromArgb( 0xCF, 0xFF, 0xFF, 0xFF));
        public static readonly Pen ExpandPen_MouseOut = new Pen(System.Windows.Media.Brushes.Black, 1);
        public static readonly Pen ExpandPen_MouseIn  = new Pen(System.Windows.Media.Brushes.White, 1);
        /// <summary>
        /// Fill of the expand triangle by expanded state and hover; null means outline only. An
        /// expanded triangle is filled with the semi-transparent white when not hovered and hollow
        /// when hovered, and a collapsed one is the reverse. These reuse ExpandBrush_MouseIn, so it
        /// must stay declared above them.
        /// </summary>
        public static readonly Brush ExpandBrush_Expanded_MouseOut   = ExpandBrush_MouseIn;
        public static readonly Brush ExpandBrush_Expanded_MouseIn    = null;
        public static readonly Brush ExpandBrush_Unexpanded_MouseOut = null;
        public static readonly Brush ExpandBrush_Unexpanded_MouseIn  = ExpandBrush_MouseIn;

        /// <summary>
        /// The tooltip margins pad the "..." text inside its border in Tooltip_Width and
        /// Tooltip_Height.
        /// </summary>
        public static readonly double Tooltip_MarginUp    = 1;
        public static readonly double Tooltip_MarginDown  = 1;
        public static readonly double Tooltip_MarginLeft  = 0;
        public static readonly double Tooltip_MarginRight = 0;
        public static readonly Brush Tooltip_Brush = System.Windows.Media.Brushes.Gray;
        public static readonly Pen Tooltip_BorderLine = new Pen(Tooltip_Brush, 1.25);
        #endregion

        #region Selection_Drawing_Parameters
        /// <summary>
        /// These are assignable statics, unlike the readonly constants above, so replacing one
        /// changes it for every drawer at once.
        /// </summary>
        public static Pen SelectRect_Pen = new Pen(System.Windows.Media.Brushes.YellowGreen, 1.75);
        public static Brush SelectArea_Brush = new SolidColorBrush(Color.FromArgb(0x40, 0x00, 0x00, 0x8B));
        public static Brush CompareOrigin_Brush = new SolidColorBrush(Color.FromArgb(0x40, 0x80, 0x20, 0x20));
        public static Brush CompareModify_Brush = new SolidColorBrush(Color.FromArgb(0x40, 0x20, 0x80, 0x20));
        #endregion

        #region Width_Parameter_Functions
        /// <summary>
        /// A diagram title spans the whole unit grid.
        /// </summary>
        public static double Title_DiagramWidth
        {
            get { return TextLineBaseDrawer.UnitAll_Width; }
        }
        /// <summary>
        /// Example: with Unit_Width 60 this is 0 + 5 + 24 + 8 * 60 = 509.
        /// </summary>
        public static double Title_NetworkWidth
        {
            get { return TextLineBaseDrawer.Title_MarginLeft + TextLineBaseDrawer.Title_MarginRight + TextLineBaseDrawer.Title_ExpandWidth + TextLineBaseDrawer.Unit_Width * 8; }
        }
        /// <summary>
        /// Subtracting the same margins and expand width leaves 8 * Unit_Width -
        /// Title_NetworkNameWidth. With Unit_Width 60 that is 480 - 160 = 320 for the brief text.
        /// </summary>
        public static double Title_NetworkBriefWidth
        {
            get { return TextLineBaseDrawer.Title_NetworkWidth - TextLineBaseDrawer.Title_MarginLeft - TextLineBaseDrawer.Title_MarginRight - TextLineBaseDrawer.Title_ExpandWidth - TextLineBaseDrawer.Title_NetworkNameWidth; }
        }
        /// <summary>
        /// Height of the sample "Network 0" in the title font. This is the block 0 height used by
        /// the title overloads of MoveTo.
        /// </summary>
        public static double Title_TextHeight
        {
            get { return TitleTextEtc.Height; }
        }
        /// <summary>
        /// A column is as wide as the sample "1.234567E890" in the ladder font, so it changes
        /// whenever fonts or demo mode change.
        /// </summary>
        public static double Unit_Width
        {
            get { return ValueTextEtc.Width; }
        }
        /// <summary>
        /// This is an instance property because it depends on Info.BlockSize, and it falls back to
        /// 3 blocks when Info is null. Example: BlockSize 3 and value height 16 give 3 * 16 + 2 + 2
        /// = 52.
        /// </summary>
        public double Unit_Height
        {
            get { return (Info != null ? Info.BlockSize : 3) * ValueTextEtc.Height + TextLineBaseDrawer.Unit_MarginUp + TextLineBaseDrawer.Unit_MarginDown; }
        }
        /// <summary>
        /// Same formula as Unit_Height for an explicit block count, with no fallback.
        /// GetUnitHeight(3) with value height 16 is 52.
        /// </summary>
        public static double GetUnitHeight(int blocksize)
        {
            return blocksize * ValueTextEtc.Height + TextLineBaseDrawer.Unit_MarginUp + TextLineBaseDrawer.Unit_MarginDown;
        }
        /// <summary>
        /// The symbol area in the middle of a cell is two value lines wide. Example: height 16
        /// gives 32.
        /// </summary>
        public static double Unit_CenterWidth
        {
            get { return Unit_ValueHeight * 2; }
        }
        /// <summary>
        /// Equal gaps on both sides of the center area. Example: Unit_Width 60 and center 32 give
        /// (60 - 32) / 2 = 14, the length of each wire stub.
        /// </summary>
        public static double Unit_CenterMargin
        {
            get { return (TextLineBaseDrawer.Unit_Width - TextLineBaseDrawer.Unit_CenterWidth) / 2; }
        }
        /// <summary>
        /// The inner width of the last cell is two columns.
        /// </summary>
        public static double UnitOut_InWidth
        {
            get { return TextLineBaseDrawer.Unit_Width * 2; }
        }
        /// <summary>
        /// Example: Unit_Width 60 gives 120 + 5 + 5 = 130.
        /// </summary>
        public static double UnitOut_Width
        {
            get { return TextLineBaseDrawer.UnitOut_InWidth + TextLineBaseDrawer.UnitOut_MarginLeft + TextLineBaseDrawer.UnitOut_MarginRight; }
        }
        /// <summary>
        /// Instance property because it follows Unit_Height. Example: 52 - 1 - 1 = 50.
        /// </summary>
        public double UnitOut_InHeight
        {
            get { return Unit_Height - TextLineBaseDrawer.UnitOut_MarginUp - TextLineBaseDrawer.UnitOut_MarginDown; }
        }
        public static double Unit_ValueHeight
        {
            get { return ValueTextEtc.Height; }
        }
        public static double Unit_CommentHeight
        {
            get { return CommentTextEtc.Height; }
        }
        /// <summary>
        /// All columns but the last are Unit_Width, and the last is UnitOut_Width. Example:
        /// LadderXCapacity 10 and Unit_Width 60 give 60 * 9 + 130 = 670.
        /// </summary>
        public static double UnitAll_Width
        {
            get { return Unit_Width * (GlobalSetting.LadderXCapacity - 1) + UnitOut_Width; }
        }
        /// <summary>
        /// The tooltip box starts 12 units right of the network title area. Example: 24 + 16 + 509
        /// + 12 = 561.
        /// </summary>
        public static double Tooltip_Left
        {
            get { return Left_Width + Title_NetworkLeft + Title_NetworkWidth + 12; }
        }
        public static double Tooltip_Width
        {
            get { return TooltipText.Width + Tooltip_MarginLeft + Tooltip_MarginRight; }
        }
        public static double Tooltip_Height
        {
            get { return TooltipText.Height + Tooltip_MarginUp + Tooltip_MarginDown; }
        }
        /// <summary>
        /// Full line width: left gutter, unit grid and right gutter.
        /// </summary>
        public static double All_Width
        {
            get { return Left_Width + Right_Width + UnitAll_Width; }
        }
        #endregion

        #region Text_Draw_Functions
        /// <summary>
        /// Backing field for IsDemoMode. The font properties below read it directly.
        /// </summary>
        private static bool isdemomode;
        public static bool IsDemoMode
        {
            get { return isdemomode; }
            // The setter clears the cached texts even when the value does not change. The next
            // measurement then uses the other font manager. Visuals drawn earlier keep their old
            // geometry until Update runs again.
            set
            {
                isdemomode = value;
                InvalidateText();
            }
        }
        /// <summary>
        /// Title font from FontManager normally, or from DemoFontManager in demo mode. The value
        /// and comment properties below pick fonts the same way.
        /// </summary>
        public static FontData TitleFontData
        {
            get
            {
                if(!isdemomode)
                    return FontManager.GetTextTitle();
                else
                    return DemoFontManager.GetTextTitle();
            }
        }
        public static FontData ValueFontData
        {
            get
            {
                if(!isdemomode)
                    return FontManager.GetTextLadder();
                else
                    return DemoFontManager.GetTextLadder();
            }
        }
        public static FontData CommentFontData
        {
            get
            {
                if(!isdemomode)
                    return FontManager.GetTextComment();
                else
                    return DemoFontManager.GetTextComment();
            }
        }
        /// <summary>
        /// Lazily built measuring texts, null until first read and after InvalidateText. All
        /// derived widths and heights are computed from them on every access.
        /// </summary>
        private static FormattedText titletextetc;
        private static FormattedText valuetextetc;
        private static FormattedText valuetwoline;
        private static FormattedText commenttextetc;
        private static FormattedText commenttwoline;
        private static FormattedText tooltiptext;
        public static FormattedText TitleTextEtc
        {
            get
            {
                // Built on first read and kept until InvalidateText sets the field back to null.
                if (titletextetc == null)
                    titletextetc = GetFormattedText("Network 0", TitleFontData);
                return titletextetc;
            }
        }
        public static FormattedText ValueTextEtc
        {
            get
            {
                // The sample is only measured for widths and heights. It is never drawn by this
                // class.
                if (valuetextetc == null)
                    valuetextetc = GetFormattedText("1.234567E890", ValueFontData);
                return valuetextetc;
            }
        }
        public static FormattedText ValueTwoLine
        {
            get
            {
                // Two lines with ascenders and descenders. Subtracting the one-line height from
                // its height gives the per-line increment used by GetValueLineNumber.
                if (valuetwoline == null)
                    valuetwoline = GetFormattedText("bdgy\nbdgy", ValueFontData);
                return valuetwoline;
            }
        }
        public static FormattedText CommentTextEtc
        {
            get
            {
                if (commenttextetc == null)
                    commenttextetc = GetFormattedText("123abcDEF", CommentFontData);
                return commenttextetc;
            }
        }
        public static FormattedText CommentTwoLine
        {
            get
            {
                if (commenttwoline == null)
                    commenttwoline = GetFormattedText("123abcDEF\n123abcDEF", CommentFontData);
                return commenttwoline;
            }
        }
        public static FormattedText TooltipText
        {
            get
            {
                if (tooltiptext == null)
                {
                    // The tooltip is the only cached text that is drawn, so it alone gets a
                    // foreground brush. Because it is recreated after InvalidateText, the brush is
                    // set again here.
                    tooltiptext = GetFormattedText("...", TitleFontData);
                    tooltiptext.SetForegroundBrush(Tooltip_Brush);
                }
                return tooltiptext;
            }
        }
        /// <summary>
        /// Estimates how many value lines a formatted text occupies by interpolating between the
        /// one-line and two-line sample heights. Example: heights 16 and 32 and a text 48 high give
        /// 1 + round(32 / 16) = 3. Math.Max keeps the result at least 1 when the text is shorter
        /// than one sample line.
        /// </summary>
        public static int GetValueLineNumber(FormattedText fmtext)
        {
            double textheight1 = ValueTextEtc.Height;
            double textheight2 = ValueTwoLine.Height;
            return Math.Max(1, 1 + (int)Math.Round((fmtext.Height - textheight1) / (textheight2 - textheight1)));
        }
        /// <summary>
        /// Same interpolation against the comment samples, so comment text measured in the comment
        /// font returns its line count.
        /// </summary>
        public static int GetCommentLineNumber(FormattedText fmtext)
        {
            double textheight1 = CommentTextEtc.Height;
            double textheight2 = CommentTwoLine.Height;
            return Math.Max(1, 1 + (int)Math.Round((fmtext.Height - textheight1) / (textheight2 - textheight1)));
        }
        /// <summary>
        /// Always a normal-style, normal-weight typeface. Size and colour come from FontData, and
        /// the culture from the current thread's UI culture.
        /// </summary>
        private static FormattedText GetFormattedText(String text, FontData fontdata)
        {
            var typeface = new Typeface(fontdata.FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            return new FormattedText(text, System.Threading.Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, fontdata.FontSize, fontdata.FontColor);
        }
        /// <summary>
        /// Only the cache is cleared. Each text is rebuilt on its next read with whatever fonts are
        /// current.
        /// </summary>
        public static void InvalidateText()
        {
            titletextetc = null;
            valuetextetc = null;
            valuetwoline = null;
            commenttextetc = null;
            commenttwoline = null;
            tooltiptext = null;
        }
        #endregion
        
        /// <summary>
        /// The owning view. Info, hover state and the expand flags of the current item are all read
        /// through it.
        /// </summary>
        protected TextLineBaseView parent;
        public TextLineBaseDrawer(TextLineBaseView _parent)
        { 
            parent = _parent;
        }
        public TextLineBaseView ViewParent
        {
            get { return parent; }
        }
        /// <summary>
        /// Null when the view is null or has no Info. Every Update path and MoveTo check for this
        /// first.
        /// </summary>
        public TextLineBaseInfo Info
        {
            get { return ViewParent?.Info; }
        }

        #region HitTest Functions
        /// <summary>
        /// Both overrides return a result with no visual and an empty intersection, instead of
        /// testing against the drawn content.
        /// </summary>
        protected override System.Windows.Media.GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            return new GeometryHitTestResult(null, IntersectionDetail.Empty);
        }
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return new GeometryHitTestResult(null, IntersectionDetail.Empty);
        }
        #endregion
        
        /// <summary>
        /// Returns src plus the vertical distance from this drawer's block (Info.Block) to block
        /// dstblk. The distance is negative when dstblk is above. The overload is chosen by the
        /// static type of the first argument, while the heights come from this.Info. Example for a
        /// unit line with value height 16: from block 0 to block 2 it adds (2 + 16) + 16 = 34, and
        /// from block 2 to block 0 it gives -34.
        /// </summary>
        public double MoveTo(TextLineLineInfo info, int dstblk, double src = 0)
        {
            // With no Info the result is 0, not src.
            if (Info == null) return 0;
            int srcblk = Info.Block;
            int b1 = Math.Min(srcblk, dstblk), b2 = Math.Max(srcblk, dstblk);
            var value = src;
            // Sums one height for each block between the two indexes; block b2 itself is excluded.
            for (int i = b1; i < b2; ++i)
            {
                var tmp = 0d;
                // On unit lines block 0 also carries Unit_MarginUp above its value line, and every
                // other block is one value line. Other line types use comment height for every
                // block.
                if (Info.Type == TextLineBaseInfo.Types.Unit)
                    tmp = i == 0 ? Unit_MarginUp + Unit_ValueHeight : Unit_ValueHeight;
                else
                    tmp = Unit_CommentHeight;
                // The heights are the same either way; only the sign encodes direction.
                if (dstblk < srcblk)
                    tmp = -tmp;
                value += tmp;
            }
            return value;
        }
        /// <summary>
        /// Title lines: block 0 is the margin plus the title text, and every later block is one
        /// comment line. Example: block 0 to block 1 adds 2 + Title_TextHeight.
        /// </summary>
        public double MoveTo(TextLineNetworkInfo info, int dstblk, double src = 0)
        {
            if (Info == null) return 0;
            int srcblk = Info.Block;
            int b1 = Math.Min(srcblk, dstblk), b2 = Math.Max(srcblk, dstblk);
            var value = src;
            for (int i = b1; i < b2; ++i)
            {
                var tmp = i == 0 ? Title_MarginUp + Title_TextHeight : Unit_CommentHeight;
                if (dstblk < srcblk)
                    tmp = -tmp;
                value += tmp;
            }
            return value;
        }
        /// <summary>
        /// Same block heights as the network overload, applied to a diagram title.
        /// </summary>
        public double MoveTo(TextLineDiagramInfo info, int dstblk, double src = 0)
        {
            if (Info == null) return 0;
            int srcblk = Info.Block;
            int b1 = Math.Min(srcblk, dstblk), b2 = Math.Max(srcblk, dstblk);
            var value = src;
            for (int i = b1; i < b2; ++i)
            {
                var tmp = i == 0 ? Title_MarginUp + Title_TextHeight : Unit_CommentHeight;
                if (dstblk < srcblk)
                    tmp = -tmp;
                value += tmp;
            }
            return value;
        }
        /// <summary>
        /// Adds one stroked segment as its own open, unfilled figure, so successive wires in the
        /// same StreamGeometry are not joined.
        /// </summary>
        public void DrawLine(StreamGeometryContext ctx, Point p1, Point p2)
        {
            ctx.BeginFigure(p1, false, false);
            ctx.LineTo(p2, true, false);
        }

        /// <summary>
        /// Rebuilds this visual's content from Info. Unit wires are collected into four geometries
        /// by pen, and the geometries are drawn at the end. Text, triangles and vertical links are
        /// drawn immediately.
        /// </summary>
        public virtual void Update()
        {
            if (this.Info == null) return;
            var diag = this.Info.Diagram;
            // A disposed diagram or network leaves the previous drawing in place instead of
            // touching freed state.
            if (diag != null && diag.IsDisposed) return;
            var ntwk = this.Info.Network;
            if (ntwk != null && ntwk.IsDisposed) return;

            var row = Info.Row;

            TextLineFormattedText temp = null;
            double x = 0, y = 0;
            double y2 = 0;
            // RenderOpen discards earlier content. The new drawing is committed when the context
            // is disposed at the end of the using block.
            using (DrawingContext ctx = this.RenderOpen())
            {
                // One geometry per wire pen. Unit cells add their strokes to the bucket that
                // matches their state, and each bucket is drawn once with its pen after the
                // switch.
                var stmgeo_normal = new StreamGeometry();
                var stmgeo_mask = new StreamGeometry();
                var stmgeo_modify = new StreamGeometry();
                var stmgeo_error = new StreamGeometry();
                var stmctx_normal = stmgeo_normal.Open();
                var stmctx_mask = stmgeo_mask.Open();
                var stmctx_modify = stmgeo_modify.Open();
                var stmctx_error = stmgeo_error.Open();

                switch (this.Info.Type)
                {
                    case TextLineBaseInfo.Types.Diagram_Title:
                        // The expand triangle and the name appear only in block 0 of a diagram
                        // title.
                        if (this.Info.Block == 0 && this.Info.Diagram != null)
                        {
                            x = Left_Width + TextLineBaseDrawer.Title_MarginLeft;

                            var geo = new StreamGeometry();
                            using (StreamGeometryContext gctx = geo.Open())
                            {
                                // Expanded draws a small right-angled triangle with its corner at
                                // (x+12, 12). Collapsed draws a right-pointing triangle with its
                                // tip at (x+12, 9) and its base 4 units to the left, spanning y 5
                                // to 13.
                                if (this.Info.Diagram.IsHeaderIsExpanded)
                                {
                                    gctx.BeginFigure(new Point(x + 12, 12), true, true);
                                    gctx.LineTo(new Point(x + 12 - 6, 12), true, false);
                                    gctx.LineTo(new Point(x + 12, 12 - 6), true, false);
                                    gctx.LineTo(new Point(x + 12, 12), true, true);
                                }
                                else
                                {
                                    gctx.BeginFigure(new Point(x + 12, 9), true, true);
                                    gctx.LineTo(new Point(x + 12 - 4, 9 - 4), true, false);
                                    gctx.LineTo(new Point(x + 12 - 4, 9 + 4), true, false);
                                    gctx.LineTo(new Point(x + 12, 9), true, true);
                                }
                                gctx.Close();
                            }
                            Pen pen = null;
                            Brush brush = null;
                            // Diagram titles react to hover anywhere on the parent view. Network
                            // titles use the narrower IsMouseOverBriefExpand.
                            if (this.parent.IsMouseOver)
                            {
                                pen = ExpandPen_MouseIn;
                                brush = this.Info.Diagram.IsHeaderIsExpanded ? ExpandBrush_Expanded_MouseIn : ExpandBrush_Unexpanded_MouseIn;
                            }
                            else
                            {
                                pen = ExpandPen_MouseOut;
                                brush = this.Info.Diagram.IsHeaderIsExpanded ? ExpandBrush_Expanded_MouseOut : ExpandBrush_Unexpanded_MouseOut;
                            }
                            ctx.DrawGeometry(brush, pen, geo);
                        }
                        if (this.Info.Block == 0 && diag != null)
                        {
                            using (temp = new TextLineFormattedText(diag, TextLineFormattedText.Types.Diagram_Name))
                            {
                                // The name starts after the space reserved for the triangle.
                                x = Left_Width + Title_ExpandWidth + TextLineBaseDrawer.Title_MarginLeft;
                                y = TextLineBaseDrawer.Title_MarginUp;
                                ctx.DrawText(temp, new Point(x, y));
                            }
                        }
                        // This check is not limited to block 0. Each block of an expanded diagram
                        // draws the comment at the offset of block 1, which is negative for later
                        // blocks, so every block places it at the same absolute position.
                        if (this.Info.IFDiagram?.FTComment != null && diag != null && diag.IsHeaderIsExpanded)
                        {
                            temp = this.Info.IFDiagram.FTComment;
                            x = TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Title_MarginLeft;
                            y = this.MoveTo(this.Info.IFDiagram, 1);
                            ctx.DrawText(temp, new Point(x, y));
                        }
                        break;
                    case TextLineBaseInfo.Types.Network_Title:
                        if (Info.IFNetwork != null && ntwk != null)
                        {
                            var x1 = TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Title_NetworkLeft + TextLineBaseDrawer.Title_MarginLeft;
                            var y1 = 0d;
                            // Moves the triangle up to block 0's row for drawers of later blocks;
                            // it equals MoveTo(IFNetwork, 0). Example: block 3 gives
                            // -(Title_MarginUp + Title_TextHeight) - 2 * Unit_CommentHeight.
                            if (this.Info.Block > 0)
                            {
                                y1 -= Title_MarginUp + Title_TextHeight;
                                y1 -= Unit_CommentHeight * (this.Info.Block - 1);
                            }

                            var geo = new StreamGeometry();
                            using (StreamGeometryContext gctx = geo.Open())
                            {
                                if (ntwk.IsBriefExpand)
                                {
                                    gctx.BeginFigure(new Point(x1 + 12, y1 + 12), true, true);
                                    gctx.LineTo(new Point(x1 + 12 - 6, y1 + 12), true, false);
                                    gctx.LineTo(new Point(x1 + 12, y1 + 12 - 6), true, false);
                                    gctx.LineTo(new Point(x1 + 12, y1 + 12), true, true);
                                }
                                else
                                {
                                    gctx.BeginFigure(new Point(x1 + 12, y1 + 9), true, true);
                                    gctx.LineTo(new Point(x1 + 12 - 4, y1 + 9 - 4), true, false);
                                    gctx.LineTo(new Point(x1 + 12 - 4, y1 + 9 + 4), true, false);
                                    gctx.LineTo(new Point(x1 + 12, y1 + 9), true, true);
                                }
                                gctx.Close();
                            }
                            Pen pen = null;
                            Brush brush = null;
                            // For network titles, hover is judged by the parent's brief-expand hit
                            // area, not by the whole line.
                            if (this.parent.IsMouseOverBriefExpand)
                            {
                                pen = ExpandPen_MouseIn;
                                brush = ntwk.IsBriefExpand ? ExpandBrush_Expanded_MouseIn : ExpandBrush_Unexpanded_MouseIn;
                            }
                            else
                            {
                                pen = ExpandPen_MouseOut;
                                brush = ntwk.IsBriefExpand ? ExpandBrush_Expanded_MouseOut : ExpandBrush_Unexpanded_MouseOut;
                            }
                            ctx.DrawGeometry(brush, pen, geo);
                        }

                        if (Info.IFNetwork != null && ntwk != null)
                        {
                            using (temp = new TextLineFormattedText(ntwk, TextLineFormattedText.Types.Network_Name))
                            {
                                x = TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Title_NetworkLeft + TextLineBaseDrawer.Title_ExpandWidth + TextLineBaseDrawer.Title_MarginLeft;
                                // The margin is passed as src, so the name sits Title_MarginUp
                                // below block 0's top, whichever block this drawer holds.
                                y = this.MoveTo(this.Info.IFNetwork, 0, TextLineBaseDrawer.Title_MarginUp);
                                ctx.DrawText(temp, new Point(x, y));
                            }
                            using (temp = new TextLineFormattedText(ntwk, TextLineFormattedText.Types.Network_Brief))
                            {
                                // The brief shares the name's y and starts Title_NetworkNameWidth
                                // further right.
                                x += TextLineBaseDrawer.Title_NetworkNameWidth;
                                ctx.DrawText(temp, new Point(x, y));
                            }
                        }
                        // As with diagram comments, every block of an expanded network draws the
                        // comment at block 1's offset.
                        if (Info.IFNetwork != null && ntwk != null && ntwk.IsBriefExpand)
                        {
                            temp = this.Info.IFNetwork.FTComment;
                            x = TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Title_NetworkLeft + TextLineBaseDrawer.Title_MarginLeft;
                            y = this.MoveTo(this.Info.IFNetwork, 1);
                            ctx.DrawText(temp, new Point(x, y));
                        }
                        // A collapsed network shows a bordered "..." marker to the right of the
                        // title area, but only in block 0.
                        if (this.Info.Block == 0 && ntwk != null && !ntwk.IsExpand)
                        {
                            ctx.DrawText(TooltipText, new Point(TextLineBaseDrawer.Tooltip_Left + TextLineBaseDrawer.Tooltip_MarginLeft, TextLineBaseDrawer.Tooltip_MarginLeft));
                            ctx.DrawRectangle(null, TextLineBaseDrawer.Tooltip_BorderLine, new Rect(TextLineBaseDrawer.Tooltip_Left, 0, TextLineBaseDrawer.Tooltip_Width, TextLineBaseDrawer.Tooltip_Height));
                        }
                        break;
                    case TextLineBaseInfo.Types.NewNetwork:
                        // A placeholder title with fixed text, placed like a network name.
                        using (temp = new TextLineFormattedText("Network New", TextLineFormattedText.Types.NewNetwork_Name))
                        {
                            x = Left_Width + Title_NetworkLeft + Title_ExpandWidth + Title_MarginLeft;
                            y = Title_MarginUp;
                            ctx.DrawText(temp, new Point(x, y));
                        }
                        break;
                    case TextLineBaseInfo.Types.Unit:
                        // Draws each column of one ladder row. Wire strokes go into the pen
                        // buckets, and symbols are drawn as text over the center area.
                        if (this.Info.IFUnit != null && ntwk != null)
                        {
                            for (int i = 0; i < GlobalSetting.LadderXCapacity; ++i)
                            {
                                // Index of the column in the network's child grid, offset by whole
                                // rows of LadderXCapacity. Example: capacity 10, RowEx 0 and i 3
                                // give 13.
                                int xi = GlobalSetting.LadderXCapacity * (Info.RowEx + 1) + i;
                                ILadderUnitModel model = ntwk.GetChild(xi, Info.Row);
                                
                                // Empty cells and UNIT_EXTEND cells draw nothing in this pass.
                                if (model == null || model.Shape == LadderUnitShapes.UNIT_EXTEND) continue;
                                var unit = Info.IFUnit.Children[i];

                                
                                Pen pen = null;
                                StreamGeometryContext stmctx = null;
                                if (model is LadderUnitModel)
                                {
                                    var lumodel = (LadderUnitModel)model;
                                    // The checks run in order: unused gives mask, new gives
                                    // modify, an origin status of STATUS_ERROR gives error, and
                                    // anything else is normal. The null-conditional operators
                                    // treat a missing Inst or Origin as not an error. Models that
                                    // are not LadderUnitModel always use the normal bucket.
                                    pen = lumodel.IsUsed ? (lumodel.IsNew ? Line_Modify : ((lumodel.Inst?.Origin?.Status == PLCOriginInst.STATUS_ERROR) ? Line_Error : Line_Normal)) : Line_Mask;
                                    stmctx = lumodel.IsUsed ? (lumodel.IsNew ? stmctx_modify : ((lumodel.Inst?.Origin?.Status == PLCOriginInst.STATUS_ERROR) ? stmctx_error : stmctx_normal)) : stmctx_mask;
                                }
                                else
                                {
                                    pen = Line_Normal;
                                    stmctx = stmctx_normal;
                                }
                                // y is the middle of the center value line. MoveTo reaches the top
                                // of CenterBlock, and half a value height is added.
                                y = this.MoveTo(this.Info.IFUnit, this.Info.IFUnit.CenterBlock, ValueTextEtc.Height / 2);

                                switch (model.Type)
                                {
                                    case LadderUnitTypes.AND:
                                    case LadderUnitTypes.NAND:
                                    case LadderUnitTypes.AND_LOD:
                                    case LadderUnitTypes.HLINE:
                                        // These types draw one wire across the full cell width and
                                        // no center symbol frame.
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width, y), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width, y));
                                        break;
                                    case LadderUnitTypes.M_PULSE_EXTEND:
                                        // A full-width wire ending in two right-pointing chevrons
                                        // at the right edge. The outer tip is on the edge and the
                                        // inner one half a value height to its left.
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width, y), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width - ValueTextEtc.Height / 2, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width - ValueTextEtc.Height / 2, y + ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width - ValueTextEtc.Height, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width - ValueTextEtc.Height / 2, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width - ValueTextEtc.Height, y + ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width - ValueTextEtc.Height / 2, y));
                                        break;
                                    case LadderUnitTypes.NM_PULSE_EXTEND:
                                        // The same wire with two right-pointing chevrons at the
                                        // left edge instead, the first from x to x + h/2 and the
                                        // second from x + h/2 to x + h.
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width, y), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + ValueTextEtc.Height / 2, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width, y + ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + ValueTextEtc.Height / 2, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + ValueTextEtc.Height / 2, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + ValueTextEtc.Height, y));
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + ValueTextEtc.Height / 2, y + ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + ValueTextEtc.Height, y));
                                        break;
                                    default:
                                        // The remaining types get a left stub up to the center
                                        // area. Their right side depends on whether the column is
                                        // the last one.
                                        DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width, y), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin, y));
                                        // Inner columns draw a right stub and a vertical bar at
                                        // each edge of the center area, framing the contact. The
                                        // last column has no right stub.
                                        if (i < GlobalSetting.LadderXCapacity - 1)
                                        {
                                            DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin, y), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * TextLineBaseDrawer.Unit_Width, y));

                                            DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin, y + ValueTextEtc.Height / 2));
                                            DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin, y + Unit_ValueHeight / 2));
                                        }
                                        else
                                        {
                                            // The last column frames its center differently by
                                            // type. The four listed types get doubled bars; all
                                            // others get curved sides.
                                            switch(model.Type)
                                            {
                                                case LadderUnitTypes.T_PULSE_EXTEND:
                                                case LadderUnitTypes.NT_PULSE_EXTEND:
                                                case LadderUnitTypes.T_r_TRIG_EXTEND:
                                                case LadderUnitTypes.T_f_TRIG_EXTEND:
                                                    // Two bars 2.5 units apart on each side of the
                                                    // center area.
                                                    DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin, y + ValueTextEtc.Height / 2));
                                                    DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin + 2.5, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin + 2.5, y + ValueTextEtc.Height / 2));

                                                    DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin, y + ValueTextEtc.Height / 2));
                                                    DrawLine(stmctx, new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin - 2.5, y - ValueTextEtc.Height / 2), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin - 2.5, y + Unit_ValueHeight / 2));
                                                    break;
                                                default:
                                                    // Each side is a quadratic curve whose control point
                                                    // bulges 3.5 units outward from its end points. The
                                                    // left curve opens to the right and the right curve
                                                    // mirrors it.
                                                    stmctx.BeginFigure(new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin + 2.5, y - ValueTextEtc.Height / 2), false, false);
                                                    stmctx.QuadraticBezierTo(new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin - 1, y), new Point(TextLineBaseDrawer.Left_Width + i * Unit_Width + TextLineBaseDrawer.Unit_CenterMargin + 2.5, y + ValueTextEtc.Height / 2), true, false);

                                                    stmctx.BeginFigure(new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin - 2.5, y - ValueTextEtc.Height / 2), false, false);
                                                    stmctx.QuadraticBezierTo(new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin + 1, y), new Point(TextLineBaseDrawer.Left_Width + (i + 1) * Unit_Width - TextLineBaseDrawer.Unit_CenterMargin - 2.5, y + ValueTextEtc.Height / 2), true, false);
                                                    break;
                                            }
                                        }
                                        break;
                                }

                                // temp is reused by several steps, so it is reset before each
                                // symbol selection. Types without a case then draw no symbol.
                                temp = null;
                                // Picks the main center symbol for each type. The NO_LOD symbol
                                // "|" is later overlaid with "/".
                                switch (model.Type)
                                {
                                    case LadderUnitTypes.XIC:
                                    case LadderUnitTypes.AND:
                                    case LadderUnitTypes.M_r_TRIG_EXTEND:
                                    case LadderUnitTypes.T_r_TRIG_EXTEND:
                                        temp = new TextLineFormattedText("↑", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.XIC_FALLING:
                                    case LadderUnitTypes.NAND:
                                    case LadderUnitTypes.M_f_TRIG_EXTEND:
                                    case LadderUnitTypes.T_f_TRIG_EXTEND:
                                        temp = new TextLineFormattedText("↓", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.NOT:
                                    case LadderUnitTypes.NO_LOD:
                                    case LadderUnitTypes.OR_NOT_LOD:
                                        temp = new TextLineFormattedText("|", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.SET:
                                        temp = new TextLineFormattedText("S", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.SETI:
                                        temp = new TextLineFormattedText("SI", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.RST:
                                        temp = new TextLineFormattedText("R", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.RSTI:
                                        temp = new TextLineFormattedText("RI", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.T_PULSE_EXTEND:
                                        temp = new TextLineFormattedText("ON", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.NT_PULSE_EXTEND:
                                        temp = new TextLineFormattedText("OFF", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.C_r_TRIG_EXTEND:
                                        temp = new TextLineFormattedText("C", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.C_PULSE_EXTEND:
                                        temp = new TextLineFormattedText("CM", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPW_EE:
                                        temp = new TextLineFormattedText("W=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPW_NE:
                                        temp = new TextLineFormattedText("W<>", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPW_LE:
                                        temp = new TextLineFormattedText("W<=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPW_GE:
                                        temp = new TextLineFormattedText("W>=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPW_LT:
                                        temp = new TextLineFormattedText("W<", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPW_GT:
                                        temp = new TextLineFormattedText("W>", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPD_EE:
                                        temp = new TextLineFormattedText("D=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPD_NE:
                                        temp = new TextLineFormattedText("D<>", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPD_LE:
                                        temp = new TextLineFormattedText("D<=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPD_GE:
                                        temp = new TextLineFormattedText("D>=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPD_LT:
                                        temp = new TextLineFormattedText("D<", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPD_GT:
                                        temp = new TextLineFormattedText("D>", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPF_EE:
                                        temp = new TextLineFormattedText("F=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPF_NE:
                                        temp = new TextLineFormattedText("F<>", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPF_LE:
                                        temp = new TextLineFormattedText("F<=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPF_GE:
                                        temp = new TextLineFormattedText("F>=", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPF_LT:
                                        temp = new TextLineFormattedText("F<", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                    case LadderUnitTypes.CMPF_GT:
                                        temp = new TextLineFormattedText("F>", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                }
                                // Centers the symbol horizontally in the center area. Its top goes
                                // to the top of CenterBlock.
                                if (temp != null)
                                {
                                    // Limits the symbol to the center width, so longer labels wrap
                                    // instead of spilling into the wires.
                                    temp.MaxTextWidth = Unit_CenterWidth;
                                    x = TextLineBaseDrawer.Left_Width + i * Unit_Width + Unit_CenterMargin + (Unit_CenterWidth - temp.Width) / 2;
                                    y = this.MoveTo(this.Info.IFUnit, this.Info.IFUnit.CenterBlock);
                                    // For triangle-shaped units the symbol is doubled in size and
                                    // made thin. x and y are then shifted back by half the growth
                                    // to stay centered. Example: a width growing from 8 to 16
                                    // moves x left by 4.
                                    if (model.Shape == LadderUnitShapes.Triangle)
                                    {
                                        var w = temp.Width;
                                        var h = temp.Height;

                                        temp.SetFontSize(FontManager.GetTextLadder().FontSize * 2);
                                        temp.SetFontWeight(FontWeights.Thin);
                                        var w2 = temp.Width;
                                        var h2 = temp.Height;
                                        x -= (w2 - w) / 2;
                                        y -= (h2 - h) / 2;
                                    }
                                    ctx.DrawText(temp, new Point(x, y));
                                    // The text is disposed right after drawing because each cell
                                    // creates its own.
                                    temp.Dispose();
                                }

                                temp = null;
                                // A second overlay that puts "/" across the center for these
                                // types, including on top of NO_LOD's "|".
                                switch (model.Type)
                                {
                                    case LadderUnitTypes.XIO:
                                    case LadderUnitTypes.NO_LOD:
                                    case LadderUnitTypes.AND_LOD:
                                        temp = new TextLineFormattedText("/", TextLineFormattedText.Types.Unit_Value);
                                        break;
                                }
                                if (temp != null)
                                {
                                    temp.MaxTextWidth = Unit_CenterWidth;
                                    x = TextLineBaseDrawer.Left_Width + i * Unit_Width + Unit_CenterMargin + (Unit_CenterWidth - temp.Width) / 2;
                                    y = this.MoveTo(this.Info.IFUnit, this.Info.IFUnit.CenterBlock);
                                    if (model.Shape == LadderUnitShapes.Triangle)
                                    {
                                        var w = temp.Width;
                                        var h = temp.Height;

                                        temp.SetFontSize(FontManager.GetTextLadder().FontSize * 2);
                                        temp.SetFontWeight(FontWeights.Thin);
                                        var w2 = temp.Width;
                                        var h2 = temp.Height;
                                        x -= (w2 - w) / 2;
                                        y -= (h2 - h) / 2;
                                    }
                                    ctx.DrawText(temp, new Point(x, y));
                                    temp.Dispose();
                                }
                                
                                // Edge-trigger types draw a diagonal from the bottom-left to the
                                // top-right of the center value line.
                                switch (model.Type)
                                {
                                    case LadderUnitTypes.M_r_TRIG_EXTEND:
                                    case LadderUnitTypes.M_f_TRIG_EXTEND:
                                        x = Left_Width + i * Unit_Width + Unit_CenterMargin;
                                        y = MoveTo(Info.IFUnit, Info.IFUnit.CenterBlock);
                                        // This stroke uses the selected pen directly rather than a
                                        // bucket, so it appears beneath the bucketed wires drawn
                                        // at the end.
                                        ctx.DrawLine(pen, new Point(x, y + Unit_ValueHeight), new Point(x + Unit_CenterWidth, y));
                                        break;
                                }
                            }
                        }
                        // Second pass: vertical links on the right edge of each column. It runs
                        // after the unit pass so every cell's symbols are already drawn.
                        if (this.Info.IFUnit != null && ntwk != null)
                        {
                            for (int i = 0; i < GlobalSetting.LadderXCapacity; ++i)
                            {
                                int xi = GlobalSetting.LadderXCapacity * (Info.RowEx + 1) + i;
                                ILadderUnitModel modelVL0 = null, modelVL1 = null, modelVL2 = null;
                                // Row 0 has nothing above it, so only the current row's link can
                                // start there.
                                modelVL0 = Info.Row > 0 ? ntwk.GetVLine(xi, Info.Row - 1) : null;
                                modelVL1 = ntwk.GetVLine(xi, Info.Row);
                                modelVL2 = ntwk.GetVLine(xi, Info.Row + 1);
                                // A column needs a link in this row or in the row above. Otherwise
                                // no vertical line touches this line's area.
                                if (modelVL1 == null && modelVL0 == null) continue;

                                Pen pen = null;
                                // The current row's link decides the pen before the upper one.
                                // LadderUnitModel links distinguish new from normal; other models
                                // only distinguish used from masked.
                                if (modelVL1 is LadderUnitModel)
                                {
                                    var lumodel = (LadderUnitModel)modelVL1;
                                    pen = !lumodel.IsUsed ? Line_Mask : (lumodel.IsNew ? Line_Modify : Line_Normal);
                                }
                                else if (modelVL0 is LadderUnitModel)
                                {
                                    var lumodel = (LadderUnitModel)modelVL0;
                                    pen = !lumodel.IsUsed ? Line_Mask : (lumodel.IsNew ? Line_Modify : Line_Normal);
                                }
                                else if (modelVL1 != null)
                                {
                                    pen = modelVL1.IsUsed ? Line_Normal : Line_Mask;
                                }
                                else if (modelVL0 != null)
                                {
                                    pen = modelVL0.IsUsed ? Line_Normal : Line_Mask;
                                }
                                else
                                {
                                    pen = null;
                                }

                                // Links sit exactly on the boundary between column i and column
                                // i+1.
                                x = TextLineBaseDrawer.Left_Width + TextLineBaseDrawer.Unit_Width * (i + 1);
                                // Starts at the middle of the center value line, where the
                                // horizontal wires run.
                                y = this.MoveTo(this.Info.IFUnit, this.Info.IFUnit.CenterBlock, ValueTextEtc.Height / 2);
                                y2 = 0;
                                // A link from this row reaches from the wire down past the
                                // remaining value blocks. Example: Unit_Height 52, value height 16
                                // and CenterBlock 1 give a length of 36. A link from the row above
                                // also moves the start up by 16 and adds 16, giving 52 in total.
                                if (modelVL1 != null)
                                {
                                    y2 += Unit_Height - ValueTextEtc.Height * Info.IFUnit.CenterBlock;
                                }
                                if (modelVL0 != null)
                                {
                                    y -= ValueTextEtc.Height * Info.IFUnit.CenterBlock;
                                    y2 += ValueTextEtc.Height * Info.IFUnit.CenterBlock;
                                }
                                // In comment mode the comment blocks lengthen the line. Below the
                                // wire it grows by CommentBlockSize lines, and above it by
                                // SpCmtSize lines, which also moves the start up.
                                if (ntwk.IsCommentMode)
                                {
                                    if (modelVL1 != null)
                                    {
                                        y2 += Info.IFUnit.CommentBlockSize * TextLineBaseDrawer.Unit_CommentHeight;
                                    }
                                    if (modelVL0 != null)
                                    {
                                        y -= Info.IFUnit.SpCmtSize * TextLineBaseDrawer.Unit_CommentHeight;
                                        y2 += Info.IFUnit.SpCmtSize * TextLineBaseDrawer.Unit_CommentHeight;
                                    }
                                }
                                // Drawn directly with the chosen pen rather than through the
                                // buckets.
                                ctx.DrawLine(pen, new Point(x, y), new Point(x, y + y2));
                            }
                        }
                        break;
                    case TextLineBaseInfo.Types.EndOfItems:
                        // The end marker is a single rule across the unit grid at the top of this
                        // line.
                        ctx.DrawLine(Line_Side, new Point(Left_Width, 0), new Point(Left_Width + UnitAll_Width, 0));
                        break;
                    default:
                        break;
                }
                // A StreamGeometry is only usable after its context is closed, so every bucket is
                // closed even if nothing was added to it.
                stmctx_normal.Close();
                stmctx_mask.Close();
                stmctx_modify.Close();
                stmctx_error.Close();
                // Later draws paint over earlier ones, so wherever strokes overlap, error wires
                // end up on top, then modified, then masked, then normal.
                ctx.DrawGeometry(null, Line_Normal, stmgeo_normal);
                ctx.DrawGeometry(null, Line_Mask , stmgeo_mask);
                ctx.DrawGeometry(null, Line_Modify, stmgeo_modify);
                ctx.DrawGeometry(null, Line_Error, stmgeo_error);
            }
        }
    }
}
