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
        private static ScaleTransform sfcscaletransform;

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
        /// The zoom of the SFC editor, shared by its views; created on first use.
        /// </summary>
        public static ScaleTransform SFCScaleTransform
        {
            get
            {
                if (sfcscaletransform == null)
                    sfcscaletransform = new ScaleTransform(1.0, 1.0);
                return sfcscaletransform;
            }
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
