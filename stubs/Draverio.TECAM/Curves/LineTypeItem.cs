// Stand-in for the cam-curve library's line type entry: one choice of FreeParams.LineTypeList.
namespace Draverio.TECAM.Curves
{
    /// <summary>
    /// A line type as offered in a list; shown by its name.
    /// </summary>
    public class LineTypeItem
    {
        private Enum_LineType e;

        internal LineTypeItem(Enum_LineType _e)
        {
            e = _e;
        }

        public Enum_LineType E
        {
            get { return e; }
        }

        public override string ToString()
        {
            return e.ToString();
        }
    }
}
