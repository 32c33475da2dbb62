using System.Collections.Generic;

namespace SolmeLin.Utility
{
    /// <summary>
    /// Items placed on a grid of cells, found by (x, y). A cell that holds nothing reads as the
    /// default value; storing the default empties the cell. The width and height are only the
    /// expected size: cells outside them can be used too.
    /// </summary>
    public class GridDictionary<T>
    {
        private Dictionary<long, T> cells;

        public GridDictionary(int _width, int _height)
        {
            cells = new Dictionary<long, T>(System.Math.Max(0, _width * _height));
        }

        public T this[int x, int y]
        {
            get
            {
                T value;
                return cells.TryGetValue(Key(x, y), out value) ? value : default(T);
            }
            set
            {
                if (EqualityComparer<T>.Default.Equals(value, default(T)))
                    cells.Remove(Key(x, y));
                else
                    cells[Key(x, y)] = value;
            }
        }

        private static long Key(int x, int y)
        {
            return ((long)y << 32) | (uint)x;
        }
    }
}
