/*
 * Handler signature that receives only a RangeChangedEventArgs, with no sender parameter.
 */
namespace SolmeLin.Core.Generate
{
    public delegate void RangeChangedEvent(RangeChangedEventArgs e);
}
