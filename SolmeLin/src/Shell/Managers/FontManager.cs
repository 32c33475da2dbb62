/*
 * Holds the application's font settings as static FontData objects, made when the class is first
 * used. Callers change a setting by assigning to the object a getter returns, and every later
 * reader sees the change. DemoFontManager builds its preview copies from these getters when it is
 * first used, so a property reassigned here after that point does not change the copies.
 */
using System.Windows.Media;

namespace SolmeLin.Shell.Managers
{
    /// <summary>
    /// The application's font settings, one FontData for each kind of view text. Each getter
    /// returns the same instance every time. The starting values are the ones the views use
    /// before any setting is loaded.
    /// </summary>
    public static class FontManager
    {
        private static FontData fbdvalue = new FontData(new FontFamily("Consolas"), 12, Brushes.Black);
        private static FontData fbdmonitor = new FontData(new FontFamily("Consolas"), 12, Brushes.Black);
        private static FontData fbdcomment = new FontData(new FontFamily("Consolas"), 12, Brushes.Black);
        /// <summary>
        /// Fully opaque green: alpha 255, red 0, green 128, blue 0.
        /// </summary>
        private static FontData fbdnetwork = new FontData(new FontFamily("微软雅黑"), 13, new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)));
        private static FontData fbdtable = new FontData(new FontFamily("微软雅黑"), 12, Brushes.Black);
        /// <summary>
        /// WPF reads a comma-separated family list as a fallback chain, so characters Consolas
        /// lacks are drawn with the second family.
        /// </summary>
        private static FontData texttitle = new FontData(new FontFamily("Consolas,微软雅黑"), 12, Brushes.Black);
        private static FontData textladder = new FontData(new FontFamily("Consolas"), 12, Brushes.Black);
        /// <summary>
        /// Same two families as the title font, but in the opposite fallback order.
        /// </summary>
        private static FontData textcomment = new FontData(new FontFamily("微软雅黑,Consolas"), 12, new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)));
        /// <summary>
        /// This is the only setting here that DemoFontManager does not copy.
        /// </summary>
        private static FontData func = new FontData(new FontFamily("Consolas"), 14, Brushes.Black);

        public static FontData GetFBDValue() { return fbdvalue; }
        public static FontData GetFBDMonitor() { return fbdmonitor; }
        public static FontData GetFBDComment() { return fbdcomment; }
        public static FontData GetFBDNetwork() { return fbdnetwork; }
        public static FontData GetFBDTable() { return fbdtable; }
        public static FontData GetTextTitle() { return texttitle; }
        public static FontData GetTextLadder() { return textladder; }
        public static FontData GetTextComment() { return textcomment; }
        public static FontData GetFunc() { return func; }
    }
}
