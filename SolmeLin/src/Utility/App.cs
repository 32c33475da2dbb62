using System.Globalization;

namespace SolmeLin.Utility
{
    /// <summary>
    /// Application-wide access points: the interaction façade the host installs at start-up, and
    /// the UI culture test that chooses between Chinese and English texts.
    /// </summary>
    public static class App
    {
        private static IInteractionFacade ifparent;

        /// <summary>
        /// The current façade; the host sets it once at start-up and callers use it unchecked.
        /// </summary>
        public static IInteractionFacade IFParent
        {
            get { return ifparent; }
            set { ifparent = value; }
        }

        /// <summary>
        /// True when the current UI culture is Simplified Chinese (zh-CN).
        /// </summary>
        public static bool CultureIsZH_CN()
        {
            return CultureInfo.CurrentUICulture.Name.Equals("zh-CN", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
