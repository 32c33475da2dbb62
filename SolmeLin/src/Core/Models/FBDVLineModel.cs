/*
 * Models a vertical connecting line that covers Height grid rows starting at Y, all in column X.
 * It can stretch and shrink when rows are inserted or removed, but it never shifts vertically.
 */
namespace SolmeLin.Core.Models
{
    public class FBDVLineModel : FBDUnitModel
    {
        public FBDVLineModel(FBDNetworkModel _parent, int _x, int _y) : base(_parent, FBDUnitType.VLINE, _x, _y) { }

        public override string ToString()
        {
            return string.Format("FBDVLine({0},{1}~{2})", X, Y, Y + Height - 1);
        }
        public override bool IsLinkLeft(int _x, int _y)
        {
            // For y=2 and height=3, rows 2 to 5 are accepted; the left side is column x and the
            // right side is column x+1.
            return _x == x && _y >= y && _y <= (y + height);
        }
        public override bool IsLinkRight(int _x, int _y)
        {
            return _x == x + 1 && _y >= y && _y <= (y + height);
        }

        public override bool InsertRow(int sy, int h)
        {
            Height += h;
            return true;
        }

        public override bool InsertRowY(int sy, int h)
        {
            return false;
        }

        public override bool RemoveRow(int sy, int h)
        {
            // Refusing when h is Height or more keeps at least one row of line.
            if (h >= Height) return false;
            Height -= h;
            return true;
        }

        public override bool RemoveRowY(int sy, int h)
        {
            return false;
        }
    }
}
