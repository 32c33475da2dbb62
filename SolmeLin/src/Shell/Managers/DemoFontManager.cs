namespace SolmeLin.Shell.Managers
{
    /// <summary>
    /// The font set of the preview ("demo") views: copies of FontManager's settings taken when
    /// this class is first used, changed freely while previewing without touching the
    /// application's fonts. Each getter returns the same instance every time.
    /// </summary>
    public static class DemoFontManager
    {
        private static FontData fbdvalue = new FontData(FontManager.GetFBDValue());
        private static FontData fbdmonitor = new FontData(FontManager.GetFBDMonitor());
        private static FontData fbdcomment = new FontData(FontManager.GetFBDComment());
        private static FontData fbdnetwork = new FontData(FontManager.GetFBDNetwork());
        private static FontData fbdtable = new FontData(FontManager.GetFBDTable());
        private static FontData texttitle = new FontData(FontManager.GetTextTitle());
        private static FontData textladder = new FontData(FontManager.GetTextLadder());
        private static FontData textcomment = new FontData(FontManager.GetTextComment());

        public static FontData GetFBDValue() { return fbdvalue; }
        public static FontData GetFBDMonitor() { return fbdmonitor; }
        public static FontData GetFBDComment() { return fbdcomment; }
        public static FontData GetFBDNetwork() { return fbdnetwork; }
        public static FontData GetFBDTable() { return fbdtable; }
        public static FontData GetTextTitle() { return texttitle; }
        public static FontData GetTextLadder() { return textladder; }
        public static FontData GetTextComment() { return textcomment; }
    }
}
