namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The own data of an interpolation unit (POLYLINE, LINE, ARC); the subclass matches the unit.
    /// </summary>
    public class POLYLINEHeader : BaseFileHeader
    {
        public POLYLINEHeader() : this(2)
        {
        }

        protected POLYLINEHeader(int _fixedsize) : base(_fixedsize, false)
        {
        }
    }
}
