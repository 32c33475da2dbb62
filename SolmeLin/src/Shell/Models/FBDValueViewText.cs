/*
 * Defines the texts that the FBD diagram view draws as FormattedText subclasses: value names and
 * values, value comments, diagram and network comments, network IDs, unit names, label table cells
 * and list box items. It also defines a snapshot of a diagram text box. Each text class keeps its
 * typeface, size and color in static members shared by all instances, and the constructor reads
 * them, so changed settings affect only text built afterwards. LoadFromFont, LoadFromDemo and
 * SaveToFont move those settings to and from FontData entries, and SetGlobalFontSize clamps the
 * size and rebuilds cached one-line and two-line example texts. LineNumber uses those examples to
 * turn a measured height into a line count, and the diagram and network comment examples also set
 * row heights in FBDViewRow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using SolmeLin.Core.Models;
using SolmeLin.Shell.Managers;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Text of a value's shown name, laid out at most one unit wide on one line; its static
    /// settings also drive FBDValueNameText and the font size of FBDUnitNameViewText.
    /// </summary>
    public class FBDValueViewText : FormattedText
    {
        /// <summary>
        /// Typeface, FontSize and Foreground are read only when an instance is constructed, so
        /// changing them affects text built afterwards, not text already built.
        /// </summary>
        public static Typeface Typeface = new Typeface(new FontFamily("Consolas"),
            FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

        public static double FontSize = 12.0;
        /// <summary>
        /// Bounds applied by SetGlobalFontSize; a direct write to FontSize is not clamped and does
        /// not refresh the example texts.
        /// </summary>
        public static double MaxFontSize = 20.0;
        public static double MinFontSize = 6.0;
        public static Brush Foreground = Brushes.Black;

        /// <summary>
        /// Builds the example texts at type initialization, after the static field initializers
        /// above have run, so LineNumber has measurements before any font change.
        /// </summary>
        static FBDValueViewText()
        {
            UpdateExample();
        }

        #region Example

        /// <summary>
        /// Reference measurements in the current font: the same text on one line and on two lines,
        /// whose height difference is the height one extra line adds.
        /// </summary>
        private static FormattedText Example_OneLine;
        private static FormattedText Example_TwoLine;

        /// <summary>
        /// Needs calling after any change to Typeface, FontSize or Foreground; otherwise LineNumber
        /// keeps dividing by the old line spacing.
        /// </summary>
        public static void UpdateExample()
        {
            Example_OneLine = new FormattedText("abcde",
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground);

            Example_TwoLine = new FormattedText("abcde\nfghij",
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground);
        }

        #endregion

        /// <summary>
        /// Clamps the request into the range MinFontSize to MaxFontSize, stores it, then refreshes
        /// the examples. With bounds 6 and 20, a request of 25 stores 20 and a request of 3 stores
        /// 6.
        /// </summary>
        public static void SetGlobalFontSize(double _fontsize)
        {
            FontSize = Math.Min(MaxFontSize, _fontsize);
            FontSize = Math.Max(MinFontSize, FontSize);
            UpdateExample();
        }

        /// <summary>
        /// Typeface and Foreground are assigned before SetGlobalFontSize so the example texts
        /// rebuilt there use the loaded family and color as well as the loaded size.
        /// </summary>
        public static void LoadFromFont()
        {
            FontData data = FontManager.GetFBDValue();
            Typeface = new Typeface(data.FontFamily,
            FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }
        /// <summary>
        /// Writes the current settings into the FontData returned by FontManager; the uint cast
        /// drops any fraction, so a size of 12.5 is written as 12.
        /// </summary>
        public static void SaveToFont()
        {
            FontData data = FontManager.GetFBDValue();
            data.FontSize = (uint)FontSize;
            data.FontFamily = Typeface.FontFamily;
            data.FontColor = Foreground;
        }

        /// <summary>
        /// Same steps as LoadFromFont, but reading from DemoFontManager instead of FontManager.
        /// </summary>
        public static void LoadFromDemo()
        {
            FontData data = DemoFontManager.GetFBDValue();
            Typeface = new Typeface(data.FontFamily,
            FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }

        /// <summary>
        /// The text wraps at the unit width and only one line is laid out, so a long name stays
        /// within the unit's cell width.
        /// </summary>
        public FBDValueViewText(IFBDValueModel _core)
            : base(_GetText(_core),
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        {
            MaxTextWidth = FBDUnitViewModel.UnitWidth;
            MaxLineCount = 1;
        }

        /// <summary>
        /// Same layout limits as the model-based constructor, for text supplied directly.
        /// </summary>
        public FBDValueViewText(String _text)
            : base(_text,
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        {
            MaxTextWidth = FBDUnitViewModel.UnitWidth;
            MaxLineCount = 1;
        }

        /// <summary>
        /// Static because it runs inside the base constructor call, before the instance exists.
        /// </summary>
        protected static string _GetText(IFBDValueModel _core)
        {
            return _core.ShowName;
        }

        /// <summary>
        /// Estimates the line count from the measured Height: the first line costs the one-line
        /// example height, and each further line adds the two-line minus one-line difference. With
        /// examples 16 and 32, a Height of 48 gives 1 + round(32 / 16) = 3. A Height below one line
        /// makes the term negative, and Max keeps the result at 1.
        /// </summary>
        public int LineNumber
        {
            get
            {
                Double line_1 = Example_OneLine.Height;
                Double line_2 = Example_TwoLine.Height;
                return Math.Max(1, 1 + (int)Math.Round((Height - line_1) / (line_2 - line_1)));
            }
        }
    }

    /// <summary>
    /// Label drawn beside a value pin; it has no font settings of its own and takes typeface, size
    /// and color from FBDValueViewText at construction.
    /// </summary>
    public class FBDValueNameText : FormattedText
    {
        public static Typeface Typeface { get { return FBDValueViewText.Typeface; } }
        public static double FontSize { get { return FBDValueViewText.FontSize; } }
        public static Brush Foreground { get { return FBDValueViewText.Foreground; } }

        public FBDValueNameText(IFBDValueModel _core)
            : base(_GetText(_core),
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        { }

        /// <summary>
        /// Picks the label in priority order: a hidden name gives an empty string, EN and ENO pins
        /// get fixed labels, and other pins take a name from the parent unit where one applies,
        /// otherwise the format's own name.
        /// </summary>
        public static string _GetText(IFBDValueModel _core)
        {
            if (!_core.Format.IsNameVisible)
            {
                return String.Empty;
            }
            switch (_core.Format.IO)
            {
                case Enum_FBDValueIO.E_N: return "EN";
                case Enum_FBDValueIO.ENO: return "ENO";
                default:
                    // For an FBDCALLMModel parent, the label is the Name of the value's VF.
                    if (_core.Parent is FBDCALLMModel)
                    {
                        return _core.VF.Name;
                    }
                    // For an FBDCALLModel parent, the value ID is offset by 2 to index the called
                    // unit's Args: ID 2 maps to Args[0] and ID 3 to Args[1]. With two Args, ID 4
                    // fails the count check and falls through to Format.Name.
                    if (_core.Parent is FBDCALLModel
                        && (_core.Parent as FBDCALLModel).Called.Args.Count() > _core.ID - 2)
                    {
                        return (_core.Parent as FBDCALLModel).Called.Args[_core.ID - 2].Name;
                    }
                    return _core.Format.Name;
            }
        }
    }

    /// <summary>
    /// Monitored value text, the ShowValue of a value, with its own font settings taken from the
    /// FBD monitor entry and the same one-unit, one-line layout as FBDValueViewText.
    /// </summary>
    public class FBDValueVolumeText : FormattedText
    {
        public static Typeface Typeface = new Typeface(
            new FontFamily("Consolas"),
            FontStyles.Normal,
            FontWeights.Normal,
            FontStretches.Normal);

        public static double FontSize = 12.0;
        public static double MaxFontSize = 20.0;
        public static double MinFontSize = 6.0;
        public static Brush Foreground = Brushes.Black;

        #region ExampleText

        private static FormattedText Example_OneLine;
        private static FormattedText Example_TwoLine;

        public static void UpdateExample()
        {
            Example_OneLine = new FormattedText("abcde",
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground);

            Example_TwoLine = new FormattedText("abcde\nfghij",
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground);
        }

        #endregion

        /// <summary>
        /// Same clamp-then-refresh as FBDValueViewText, but against this class's own bounds and
        /// example texts.
        /// </summary>
        public static void SetGlobalFontSize(double _fontsize)
        {
            FontSize = Math.Min(MaxFontSize, _fontsize);
            FontSize = Math.Max(MinFontSize, FontSize);
            UpdateExample();
        }

        /// <summary>
        /// Reads the FBD monitor entry; family and color are set before the size, so the examples
        /// rebuilt by SetGlobalFontSize use all three.
        /// </summary>
        public static void LoadFromFont()
        {
            FontData data = FontManager.GetFBDMonitor();
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }
        /// <summary>
        /// The size is truncated to a whole number by the uint cast.
        /// </summary>
        public static void SaveToFont()
        {
            FontData data = FontManager.GetFBDMonitor();
            data.FontSize = (uint)FontSize;
            data.FontFamily = Typeface.FontFamily;
            data.FontColor = Foreground;
        }

        /// <summary>
        /// Same steps as LoadFromFont, but reading from DemoFontManager.
        /// </summary>
        public static void LoadFromDemo()
        {
            FontData data = DemoFontManager.GetFBDMonitor();
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }

        /// <summary>
        /// Wraps at one unit width and lays out a single line, like the value name text.
        /// </summary>
        public FBDValueVolumeText(IFBDValueModel _core)
            : base(_GetText(_core),
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        {
            MaxTextWidth = FBDUnitViewModel.UnitWidth;
            MaxLineCount = 1;
        }

        public FBDValueVolumeText(String _text)
            : base(_text,
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        {
            MaxTextWidth = FBDUnitViewModel.UnitWidth;
            MaxLineCount = 1;
        }

        protected static string _GetText(IFBDValueModel _core)
        {
            return _core.ShowValue;
        }
    }

    /// <summary>
    /// Comment text of a value, laid out at most one unit wide and on up to three lines; its
    /// settings come from the FBD comment font entry.
    /// </summary>
    public class FBDValueCommentText : FormattedText
    {
        public static Typeface Typeface = new Typeface(
            new FontFamily("Consolas"),
            FontStyles.Normal,
            FontWeights.Normal,
            FontStretches.Normal);

        public static double FontSize = 12.0;
        public static double MinFontSize = 6.0;
        public static double MaxFontSize = 20.0;
        public static Brush Foreground = Brushes.Black;

        /// <summary>
        /// Builds the example texts at type initialization, so LineNumber has measurements in this
        /// class's font from the first use.
        /// </summary>
        static FBDValueCommentText()
        {
            UpdateExample();
        }

        #region Example

        private static FormattedText Example_OneLine;
        private static FormattedText Example_TwoLine;

        public static void UpdateExample()
        {
            Example_OneLine = new FormattedText("abcde",
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground);

            Example_TwoLine = new FormattedText("abcde\nfghij",
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground);
        }

        #endregion

        /// <summary>
        /// Clamps into this class's own range and rebuilds its examples, so LineNumber follows the
        /// new size.
        /// </summary>
        public static void SetGlobalFontSize(double _fontsize)
        {
            FontSize = Math.Min(MaxFontSize, _fontsize);
            FontSize = Math.Max(MinFontSize, FontSize);
            UpdateExample();
        }

        /// <summary>
        /// Family and color are assigned before the size, so the rebuilt examples reflect every
        /// loaded setting.
        /// </summary>
        public static void LoadFromFont()
        {
            FontData data = FontManager.GetFBDComment();
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }
        /// <summary>
        /// The uint cast drops any fractional part of the size.
        /// </summary>
        public static void SaveToFont()
        {
            FontData data = FontManager.GetFBDComment();
            data.FontSize = (uint)FontSize;
            data.FontFamily = Typeface.FontFamily;
            data.FontColor = Foreground;
        }

        public static void LoadFromDemo()
        {
            FontData data = DemoFontManager.GetFBDComment();
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }

        /// <summary>
        /// The comment wraps at the unit width, and at most three lines are laid out.
        /// </summary>
        public FBDValueCommentText(IFBDValueModel _core)
            : base(_core.Comment,
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        {
            MaxTextWidth = FBDUnitViewModel.UnitWidth;
            MaxLineCount = 3;
        }

        public FBDValueCommentText(String _text)
            : base(_text,
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        {
            MaxTextWidth = FBDUnitViewModel.UnitWidth;
            MaxLineCount = 3;
        }

        /// <summary>
        /// Same height-to-line-count estimate as FBDValueViewText.LineNumber, but measured against
        /// this class's own examples, so it follows the comment font rather than the value font.
        /// </summary>
        public int LineNumber
        {
            get
            {
                Double line_1 = Example_OneLine.Height;
                Double line_2 = Example_TwoLine.Height;
                return Math.Max(1, 1 + (int)Math.Round((Height - line_1) / (line_2 - line_1)));
            }
        }
    }

    /// <summary>
    /// Diagram-level comment text. Its size and color also serve FBDNetworkCommentViewText, and its
    /// example measurements set the diagram title and comment heights in FBDViewRow.
    /// </summary>
    public class FBDDiagramCommentViewText : FormattedText
    {
        public static Typeface Typeface = new Typeface(
            new FontFamily("微软雅黑"),
            FontStyles.Normal,
            FontWeights.Normal,
            FontStretches.Normal);

        public static double FontSize = 13.0;
        public static double MinFontSize = 6.0;
        public static double MaxFontSize = 24.0;

        /// <summary>
        /// Foreground colors a real comment; Foreground_Empty, a gray, colors the placeholder shown
        /// when there is none.
        /// </summary>
        public static Brush Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0));
        public static Brush Foreground_Empty = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));

        /// <summary>
        /// Running UpdateExample here writes FBDViewRow's diagram heights as soon as this type is
        /// initialized.
        /// </summary>
        static FBDDiagramCommentViewText()
        {
            UpdateExample();
        }

        #region Example
        private static FormattedText Example_OneLine;
        private static FormattedText Example_TwoLine;
        public static void UpdateExample()
        {
            Example_OneLine = new FormattedText(
                "abcde",
                System.Threading.Thread.CurrentThread.CurrentUICulture,
                FlowDirection.LeftToRight,
                Typeface,
                FontSize,
                Foreground);
            Example_TwoLine = new FormattedText(
                "abcde\nfghij",
                System.Threading.Thread.CurrentThread.CurrentUICulture,
                FlowDirection.LeftToRight,
                Typeface,
                FontSize,
                Foreground);
            // The title height is one line plus the top margin, and each comment line adds the
            // two-line minus one-line difference. With example heights 17 and 34 and a margin of
            // 4, the title height is 21 and the comment line height is 17.
            FBDViewRow.DiagramTitleHeight = Example_OneLine.Height + FBDViewRow.DiagramTopMargin;
            FBDViewRow.DiagramCommentHeight = Example_TwoLine.Height - Example_OneLine.Height;
        }
        #endregion

        /// <summary>
        /// Besides clamping and rebuilding its own examples, refreshes FBDNetworkCommentViewText,
        /// whose FontSize and Foreground read from this class and whose row heights would otherwise
        /// keep the old size.
        /// </summary>
        public static void SetGlobalFontSize(double _fontsize)
        {
            FontSize = Math.Min(MaxFontSize, _fontsize);
            FontSize = Math.Max(MinFontSize, FontSize);
            UpdateExample();
            FBDNetworkCommentViewText.UpdateExample();
        }

        /// <summary>
        /// Family and color are set first, so the examples and FBDViewRow heights rebuilt by
        /// SetGlobalFontSize match the loaded font.
        /// </summary>
        public static void LoadFromFont()
        {
            FontData data = FontManager.GetFBDNetwork();
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }
        /// <summary>
        /// Size is stored truncated by the uint cast.
        /// </summary>
        public static void SaveToFont()
        {
            FontData data = FontManager.GetFBDNetwork();
            data.FontSize = (uint)FontSize;
            data.FontFamily = Typeface.FontFamily;
            data.FontColor = Foreground;
        }

        /// <summary>
        /// Same steps as LoadFromFont, from DemoFontManager.
        /// </summary>
        public static void LoadFromDemo()
        {
            FontData data = DemoFontManager.GetFBDNetwork();
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
            SetGlobalFontSize(data.FontSize);
        }

        /// <summary>
        /// No MaxTextWidth is set, so the comment breaks only at its own newlines.
        /// </summary>
        public FBDDiagramCommentViewText(IFBDDiagramModel _core)
            : base(_GetText(_core),
                    System.Threading.Thread.CurrentThread.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    Typeface,
                    FontSize,
                    _GetForeground(_core))
        {
        }

        /// <summary>
        /// Returns the comment, or the FBD_InputComment resource text when the comment is null or
        /// has length 0.
        /// </summary>
        protected static string _GetText(IFBDDiagramModel _core)
        {
            if (_core.Comment != null && _core.Comment.Length != 0)
            {
                return _core.Comment;
            }
            return Properties.Resources.FBD_InputComment;
        }

        /// <summary>
        /// Uses the same test as _GetText, so the placeholder always comes out in Foreground_Empty
        /// and a real comment in Foreground.
        /// </summary>
        protected static Brush _GetForeground(IFBDDiagramModel _core)
        {
            if (_core.Comment != null && _core.Comment.Length != 0)
            {
                return Foreground;
            }
            return Foreground_Empty;
        }

        /// <summary>
        /// Same estimate as FBDValueViewText.LineNumber, against examples built in this class's
        /// font and size.
        /// </summary>
        public int LineNumber
        {
            get
            {
                Double line_1 = Example_OneLine.Height;
                Double line_2 = Example_TwoLine.Height;
                return Math.Max(1, 1 + (int)Math.Round((Height - line_1) / (line_2 - line_1)));
            }
        }
    }

    /// <summary>
    /// Network comment text. It keeps its own Typeface but takes FontSize and Foreground from
    /// FBDDiagramCommentViewText, so changing the diagram comment size or color also changes
    /// network comments.
    /// </summary>
    public class FBDNetworkCommentViewText : FormattedText
    {
        public static Typeface Typeface = new Typeface(
            new FontFamily("微软雅黑"),
            FontStyles.Normal,
            FontWeights.Normal,
            FontStretches.Normal);

        public static double FontSize { get { return FBDDiagramCommentViewText.FontSize; } }
        public static Brush Foreground { get { return FBDDiagramCommentViewText.Foreground; } }
        public static Brush Foreground_Empty = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
        public static Brush Foreground_Select = new SolidColorBrush(Color.FromArgb(255, 248, 248, 248));

        /// <summary>
        /// Reading FontSize inside UpdateExample initializes FBDDiagramCommentViewText first if
        /// needed, so its size and color are in place before these examples are built.
        /// </summary>
        static FBDNetworkCommentViewText()
        {
            UpdateExample();
        }

        #region Example
        private static FormattedText Example_OneLine;
        private static FormattedText Example_TwoLine;
        public static void UpdateExample()
        {
            Example_OneLine = new FormattedText(
                "abcde",
                System.Threading.Thread.CurrentThread.CurrentUICulture,
                FlowDirection.LeftToRight,
                Typeface,
                FontSize,
                Foreground);
            Example_TwoLine = new FormattedText(
                "abcde\nfghij",
                System.Threading.Thread.CurrentThread.CurrentUICulture,
                FlowDirection.LeftToRight,
                Typeface,
                FontSize,
                Foreground);
            // Sets the network title height to one line plus NetworkTopMargin, and the per-line
            // comment height to the line difference reduced by a fixed 0.75.
            FBDViewRow.NetworkTitleHeight = Example_OneLine.Height + FBDViewRow.NetworkTopMargin;
            FBDViewRow.NetworkCommentHeight = Example_TwoLine.Height - Example_OneLine.Height - 0.75;
        }
        #endregion

        /// <summary>
        /// As with the diagram comment, no width limit is set, so lines break only at newlines in
        /// the comment.
        /// </summary>
        public FBDNetworkCommentViewText(IFBDNetworkModel _core)
            : base(_GetText(_core),
                    System.Threading.Thread.CurrentThread.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    Typeface,
                    FontSize,
                    _GetForeground(_core))
        {
        }

        protected static string _GetText(IFBDNetworkModel _core)
        {
            if (_core.Comment != null && _core.Comment.Length != 0)
            {
                return _core.Comment;
            }
            return Properties.Resources.FBD_InputComment;
        }

        /// <summary>
        /// Same null-or-empty test as _GetText, which keeps the text and its color in agreement.
        /// </summary>
        protected static Brush _GetForeground(IFBDNetworkModel _core)
        {
            if (_core.Comment != null && _core.Comment.Length != 0)
            {
                return Foreground;
            }
            return Foreground_Empty;
        }

        /// <summary>
        /// Same estimate as the other LineNumber properties; the examples use this class's typeface
        /// with the diagram comment's size, so a change to either shifts the result.
        /// </summary>
        public int LineNumber
        {
            get
            {
                Double line_1 = Example_OneLine.Height;
                Double line_2 = Example_TwoLine.Height;
                return Math.Max(1, 1 + (int)Math.Round((Height - line_1) / (line_2 - line_1)));
            }
        }
    }

    /// <summary>
    /// Draws a network's ID number in a fixed font at size 14 in black; nothing in this class loads
    /// these settings from a font entry.
    /// </summary>
    public class FBDNetworkIDViewText : FormattedText
    {
        public static Typeface Typeface = new Typeface(
            new FontFamily("Consolas"),
            FontStyles.Normal,
            FontWeights.Normal,
            FontStretches.Normal);
        public static double FontSize = 14.0;
        public static Brush Foreground = Brushes.Black;

        public FBDNetworkIDViewText(IFBDNetworkModel _core)
            : base(_core.ID.ToString(),
                System.Threading.Thread.CurrentThread.CurrentUICulture,
                FlowDirection.LeftToRight,
                Typeface,
                FontSize,
                Foreground)
        { }
    }

    /// <summary>
    /// Header text of a unit. Its size follows FBDValueViewText.FontSize at construction, while its
    /// typeface and color are its own.
    /// </summary>
    public class FBDUnitNameViewText : FormattedText
    {
        public static Typeface Typeface = new Typeface(
            new FontFamily("Consolas"),
            FontStyles.Normal,
            FontWeights.Normal,
            FontStretches.Normal);
        public static double FontSize { get { return FBDValueViewText.FontSize; } }
        public static Brush Foreground = Brushes.Black;

        public FBDUnitNameViewText(IFBDUnitModel _core)
            : base(_GetText(_core),
                System.Threading.Thread.CurrentThread.CurrentUICulture,
                FlowDirection.LeftToRight,
                Typeface,
                FontSize,
                Foreground)
        { }

        /// <summary>
        /// An FBDCALLModel shows its CallName and an FBDCALLMModel its FuncName; any other unit
        /// shows the name of its Type.
        /// </summary>
        protected static string _GetText(IFBDUnitModel _core)
        {
            // FBDCALLModel is tested first, so an object of both types gets CallName.
            if (_core is FBDCALLModel) return (_core as FBDCALLModel).CallName;
            if (_core is FBDCALLMModel) return (_core as FBDCALLMModel).FuncName;
            return _core.Type.Name;
        }
    }

    /// <summary>
    /// Column header texts of the label table, chosen by column ID; its FontSize also sets the size
    /// of FBDTableText.
    /// </summary>
    public class FBDTableTitleText : FormattedText
    {
        public static Typeface Typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static double FontSize = 12.0;
        public static double MinFontSize = 6.0;
        public static double MaxFontSize = 20.0;
        public static Brush Foreground = Brushes.Black;

        /// <summary>
        /// IDs 0 to 3 give the label, current value, address and comment headers; any other ID
        /// gives an empty string.
        /// </summary>
        protected static string _GetText(int _id)
        {
            switch (_id)
            {
                case 0: return Properties.Resources.FBD_Label;
                case 1: return Properties.Resources.FBD_CurrentValue;
                case 2: return Properties.Resources.FBD_Address;
                case 3: return Properties.Resources.FBD_Comment;
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Clamps like the other classes, but there are no example texts to rebuild here.
        /// </summary>
        public static void SetGlobalFontSize(double _fontsize)
        {
            FontSize = Math.Min(MaxFontSize, _fontsize);
            FontSize = Math.Max(MinFontSize, FontSize);
        }

        /// <summary>
        /// The size is set before the typeface here; the order does not matter because no cached
        /// measurement depends on either.
        /// </summary>
        public static void LoadFromFont()
        {
            FontData data = FontManager.GetFBDTable();
            SetGlobalFontSize(data.FontSize);
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
        }
        /// <summary>
        /// The uint cast truncates the stored size.
        /// </summary>
        public static void SaveToFont()
        {
            FontData data = FontManager.GetFBDTable();
            data.FontSize = (uint)FontSize;
            data.FontFamily = Typeface.FontFamily;
            data.FontColor = Foreground;
        }

        /// <summary>
        /// Same steps as LoadFromFont, from DemoFontManager.
        /// </summary>
        public static void LoadFromDemo()
        {
            FontData data = DemoFontManager.GetFBDTable();
            SetGlobalFontSize(data.FontSize);
            Typeface = new Typeface(
                data.FontFamily,
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Foreground = data.FontColor;
        }

        public FBDTableTitleText(int _id)
            : base(_GetText(_id),
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        { }
    }

    /// <summary>
    /// Cell text of the label table; its size follows FBDTableTitleText, while its typeface and
    /// color are its own.
    /// </summary>
    public class FBDTableText : FormattedText
    {
        public static Typeface Typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static double FontSize { get { return FBDTableTitleText.FontSize; } }
        public static Brush Foreground = Brushes.Black;

        /// <summary>
        /// Uses the same column IDs 0 to 3 as FBDTableTitleText, so a cell matches its header;
        /// other IDs give an empty string.
        /// </summary>
        protected static string _GetText(IFBDLabelTableItem _item, int _id)
        {
            switch (_id)
            {
                case 0: return _item.Label;
                case 1: return _item.ShowValue;
                case 2: return _item.Address;
                case 3: return _item.Comment;
                default: return String.Empty;
            }
        }

        public FBDTableText(IFBDLabelTableItem _item, int _id)
            : base(_GetText(_item, _id),
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        { }

        public FBDTableText(String _text)
            : base(_text,
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            FontSize,
            Foreground)
        { }
    }

    /// <summary>
    /// Item text of a list box, styled by a Types flag value that picks its size and color.
    /// </summary>
    public class FBDViewListBoxText : FormattedText
    {
        public static Typeface Typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static Typeface Typeface_Bold = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

        public static double FontSize_Word = 13.0;
        public static double FontSize_Comment = 12.0;

        public static Brush Foreground_Word = Brushes.Black;
        public static Brush Foreground_Comment = Brushes.DarkGreen;
        public static Brush Foreground_Select = Brushes.White;

        /// <summary>
        /// Flag values: Word and Comment take the low bits, and Select sits in bit 28 so it can
        /// combine with either; Normal and Selected are aliases of Word and Select.
        /// </summary>
        public enum Types : int
        {
            None = 0,
            Select = 1 << 28,
            Word = 1,
            Normal = Word,
            Selected = Select,
            Comment = 2,
            WordSelect = Word | Select,
            CommentSelect = Comment | Select,
        }

        /// <summary>
        /// Any value with the Word bit gets FontSize_Word; everything else, including Comment,
        /// Select alone and None, gets FontSize_Comment.
        /// </summary>
        private static double _GetFontSize(Types _type)
        {
            if ((_type & Types.Word) != Types.None) return FontSize_Word;
            return FontSize_Comment;
        }

        /// <summary>
        /// Select is tested first, so WordSelect and CommentSelect both use Foreground_Select.
        /// Otherwise Word gives Foreground_Word, Comment gives Foreground_Comment, and None falls
        /// back to Foreground_Word.
        /// </summary>
        private static Brush _GetForeground(Types _type)
        {
            if ((_type & Types.Select) != Types.None) return Foreground_Select;
            if ((_type & Types.Word) != Types.None) return Foreground_Word;
            if ((_type & Types.Comment) != Types.None) return Foreground_Comment;
            return Foreground_Word;
        }

        /// <summary>
        /// Size and color are worked out from _type before the base constructor runs, because
        /// FormattedText fixes them at construction.
        /// </summary>
        public FBDViewListBoxText(String _text, Types _type)
            : base(_text,
            System.Threading.Thread.CurrentThread.CurrentUICulture,
            FlowDirection.LeftToRight,
            Typeface,
            _GetFontSize(_type),
            _GetForeground(_type))
        { }
    }

    /// <summary>
    /// Records a diagram text box at one moment: the row and column from Clone, the unit and value
    /// it edits, its text, focus, caret and selection, and its offset from the diagram's visible
    /// start.
    /// </summary>
    public class FBDViewTextBoxCore : IDisposable
    {
        private FBDDiagramViewModel parent = null;
        private FBDViewRowCore row = null;
        private FBDViewColumnCore column = null;

        private FBDUnitModel unit = null;
        private FBDValueModel val = null;
        private string text = string.Empty;
        private bool isfocused = false;
        private int caretindex = 0;
        private int selectionstart = 0;
        private int selectionlength = 0;
        private int xoffset = 0;
        private int yoffset = 0;

        /// <summary>
        /// Each value falls back to a default when _textbox or the member is null, but _parent is
        /// always read for the offsets. Example: a column ID of 15 with XStart 10 gives XOffset 5;
        /// with no column and an XCount of 9, integer division gives 4.
        /// </summary>
        public FBDViewTextBoxCore(FBDDiagramViewModel _parent, FBDViewTextBox _textbox)
        {
            parent = _parent;
            row = _textbox?.Row?.Clone();
            column = _textbox?.Column?.Clone();
            unit = _textbox?.Unit;
            val = _textbox?.Val;
            text = _textbox?.Text ?? String.Empty;
            isfocused = _textbox?.IsFocused ?? false;
            caretindex = _textbox?.CaretIndex ?? 0;
            selectionstart = _textbox?.SelectionStart ?? 0;
            selectionlength = _textbox?.SelectionLength ?? 0;
            // Offset of the column from the visible start. With no column, half of XCount is used,
            // which places it at the middle of the view.
            xoffset = column != null ? column.ID - parent.XStart : parent.XCount / 2;
            // With no row, half of YCount is used, the vertical middle.
            yoffset = row != null ? row.ID - parent.YStart : parent.YCount / 2;
        }

        /// <summary>
        /// Disposes the row's Block before the row, then the column, and clears those references;
        /// Parent is released without being disposed, and Unit and Val are kept.
        /// </summary>
        public void Dispose()
        {
            row?.Block?.Dispose();
            row?.Dispose();
            column?.Dispose();
            parent = null;
            row = null;
            column = null;
        }

        public FBDDiagramViewModel Parent { get { return parent; } }
        public FBDViewRowCore Row { get { return row; } }
        public FBDViewColumnCore Column { get { return column; } }

        public FBDUnitModel Unit { get { return unit; } }
        public FBDValueModel Val { get { return val; } }
        public string Text { get { return text; } }
        public bool IsFocused { get { return isfocused; } }
        public int CaretIndex { get { return caretindex; } }
        public int SelectionStart { get { return selectionstart; } }
        public int SelectionLength { get { return selectionlength; } }
        public int XOffset { get { return xoffset; } }
        public int YOffset { get { return yoffset; } }
    }
}
