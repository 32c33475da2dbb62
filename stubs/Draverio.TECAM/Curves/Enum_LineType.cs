// Stand-in for the cam-curve library's line types: the shape of a cam segment.
namespace Draverio.TECAM.Curves
{
    /// <summary>
    /// Shape of a curve segment. Values are stored in files; a Line needs no interpolation
    /// points, so its resolution is not counted.
    /// </summary>
    public enum Enum_LineType
    {
        Line = 0,
        Parabola = 1,
        Cubic = 2,
        Cycloid = 3
    }
}
