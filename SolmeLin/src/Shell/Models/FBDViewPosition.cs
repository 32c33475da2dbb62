using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A cell of the diagram (network of the row, grid row, column) and what a wire may be linked
    /// to there; dx and dy are the point inside the cell.
    /// </summary>
    public class FBDViewPosition
    {
        private FBDViewRowCore row;
        private FBDViewColumnCore column;
        private int dx;
        private int dy;

        public FBDViewPosition(FBDViewRowCore _row, FBDViewColumnCore _column, int _dx, int _dy)
        {
            row = _row;
            column = _column;
            dx = _dx;
            dy = _dy;
        }

        public FBDViewRowCore Row { get { return row; } }
        public FBDViewColumnCore Column { get { return column; } }
        public int DX { get { return dx; } }
        public int DY { get { return dy; } }
        public FBDNetworkModel Network { get { return row?.Network; } }
        public int X { get { return column?.ID ?? -1; } }
        public int Y { get { return row?.Row ?? -1; } }

        /// <summary>
        /// The input pin of the block to the right that links from this cell.
        /// </summary>
        public FBDValueModel GetLeftLinkPoint()
        {
            return Network?.GetChild(X + 1, Y)?.GetLinkLeft(X, Y);
        }

        /// <summary>
        /// The output pin of the block to the left that links to this cell.
        /// </summary>
        public FBDValueModel GetRightLinkPoint()
        {
            return Network?.GetChild(X - 1, Y)?.GetLinkRight(X, Y);
        }

        /// <summary>
        /// A horizontal line on this cell, and the cell's place along it.
        /// </summary>
        public FBDUnitModel GetHLineLinkPoint(out int offset)
        {
            FBDUnitModel line = Network?.GetChild(X, Y) as FBDHLineModel;
            offset = line != null ? X - line.X : 0;
            return line;
        }

        /// <summary>
        /// A vertical line on the right edge of this cell, and the row's place along it.
        /// </summary>
        public FBDUnitModel GetVLineLinkPoint(out int offset)
        {
            FBDUnitModel line = Network?.GetVLine(X, Y) ?? Network?.GetVLine(X, Y - 1);
            offset = line != null ? Y - line.Y : 0;
            return line;
        }
    }
}
