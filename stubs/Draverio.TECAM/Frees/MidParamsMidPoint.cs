// Stand-in for the cam-curve library's point of a mid-point profile.
namespace Draverio.TECAM.Frees
{
    /// <summary>
    /// A point (X, Y) of a MidParams profile.
    /// </summary>
    public class MidParamsMidPoint
    {
        private int id;
        private int x;
        private int y;

        /// <summary>
        /// A point made for _owner; it keeps no link to it.
        /// </summary>
        public MidParamsMidPoint(MidParams _owner)
        {
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        internal MidParamsMidPoint Clone()
        {
            return (MidParamsMidPoint)MemberwiseClone();
        }
    }
}
