using System.Windows.Media;

namespace SolmeLin.Shell.Managers
{
    /// <summary>
    /// One font setting (family, size, colour) for one kind of view text. The managers hand out
    /// the same instance each time, so a change made through it sticks.
    /// </summary>
    public class FontData
    {
        private FontFamily fontfamily;
        private uint fontsize;
        private Brush fontcolor;

        public FontData(FontFamily _fontfamily, uint _fontsize, Brush _fontcolor)
        {
            fontfamily = _fontfamily;
            fontsize = _fontsize;
            fontcolor = _fontcolor;
        }

        public FontData(FontData _source)
            : this(_source.FontFamily, _source.FontSize, _source.FontColor)
        {
        }

        public FontFamily FontFamily
        {
            get { return fontfamily; }
            set { fontfamily = value; }
        }

        public uint FontSize
        {
            get { return fontsize; }
            set { fontsize = value; }
        }

        public Brush FontColor
        {
            get { return fontcolor; }
            set { fontcolor = value; }
        }
    }
}
