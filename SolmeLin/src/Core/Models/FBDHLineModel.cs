/*
 * Models a horizontal connecting line that covers Width grid columns starting at X, all in row Y.
 * It can stretch and shrink when columns are inserted or removed, but it never shifts sideways.
 */
namespace SolmeLin.Core.Models
{
    public class FBDHLineModel : FBDUnitModel
    {
        public FBDHLineModel(FBDNetworkModel _parent, int _x, int _y) : base(_parent, FBDUnitType.HLINE, _x, _y) { }

        public override string ToString()
        {
            return string.Format("FBDHLine({0}~{1},{2})", X, X + Width - 1, Y);
        }
        /// <summary>
        /// For x=3 and width=4 on row y, IsLinkLeft accepts _x from 2 to 5 and IsLinkRight accepts
        /// _x from 4 to 7.
        /// </summary>
        public override bool IsLinkLeft(int _x, int _y)
        {
            return y == _y && _x >= (x - 1) && _x < (x + width - 1);
        }
        public override bool IsLinkRight(int _x, int _y)
        {
            return y == _y && _x > x && _x <= (x + width);
        }

        public override bool InsertColumn(int sx, int w)
        {
            Width += w;
            return true;
        }

        public override bool InsertColumnX(int sx, int w)
        {
            return false;
        }

        public override bool RemoveColumn(int sx, int w)
        {
            // Refusing when w is Width or more keeps at least one column of line.
            if (w >= Width) return false;
            Width -= w;
            return true;
        }

        public override bool RemoveColumnX(int sx, int w)
        {
            return false;
        }
    }
}
