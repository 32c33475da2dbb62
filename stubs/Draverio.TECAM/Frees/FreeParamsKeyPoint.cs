// Stand-in for the cam-curve library's key point of a free profile.
using Draverio.TECAM.Curves;

namespace Draverio.TECAM.Frees
{
    /// <summary>
    /// A point (X, Y) of a free curve with slope K there; LineType and Resolution (number of
    /// interpolation points) describe the segment that ends at it. A new point's segment is
    /// Cubic.
    /// </summary>
    public class FreeParamsKeyPoint
    {
        private bool isfreeedit;
        private int id;
        private LineTypeItem linetype;
        private double x;
        private double y;
        private double k;
        private int resolution;

        public FreeParamsKeyPoint(FreeParams _owner)
        {
            linetype = _owner.LineTypeList[(int)Enum_LineType.Cubic];
        }

        /// <summary>
        /// Set while the point is filled in field by field, as when it is loaded. The stand-in
        /// derives nothing from the fields, so it only holds the flag.
        /// </summary>
        public bool IsFreeEdit
        {
            get { return isfreeedit; }
            set { isfreeedit = value; }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public LineTypeItem LineType
        {
            get { return linetype; }
            set { linetype = value; }
        }

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public double K
        {
            get { return k; }
            set { k = value; }
        }

        public int Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        internal FreeParamsKeyPoint Clone()
        {
            return (FreeParamsKeyPoint)MemberwiseClone();
        }
    }
}
