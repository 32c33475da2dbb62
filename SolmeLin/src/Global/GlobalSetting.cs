using System.Windows.Media;

namespace SolmeLin.Global
{
    /// <summary>
    /// Process-wide layout settings of the editors.
    /// </summary>
    public static class GlobalSetting
    {
        private static int ladderxcapacity = 12;
        private static bool optimizecommentspace = false;

        /// <summary>
        /// Columns of a ladder row, the last being the output; follows the open project (at most 18).
        /// </summary>
        public static int LadderXCapacity
        {
            get { return ladderxcapacity; }
            set { ladderxcapacity = value; }
        }

        /// <summary>
        /// Lays comments out compactly, leaving no room for rows without comments.
        /// </summary>
        public static bool OptimizeCommentSpace
        {
            get { return optimizecommentspace; }
            set { optimizecommentspace = value; }
        }

        /// <summary>
        /// The zoom of the SFC editor, shared by its views.
        /// </summary>
        public static ScaleTransform SFCScaleTransform
        {
            get { return SFCZoom.transform; }
        }

        /// <summary>
        /// Holds the zoom apart, so that reading the other settings loads no WPF type.
        /// </summary>
        private static class SFCZoom
        {
            public static readonly ScaleTransform transform = new ScaleTransform(1.0, 1.0);
        }

        /// <summary>
        /// Columns of the SFC grid.
        /// </summary>
        public static int SFCMaxColumn
        {
            get { return 32; }
        }
    }
}
