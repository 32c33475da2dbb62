using System.Windows.Input;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A text-line view of a ladder diagram: its row views report being realized or recycled and
    /// hand on mouse input together with the column under the mouse.
    /// </summary>
    public interface ITextLineDiagramViewModel
    {
        void InvokeViewCreated(ITextLineBaseInfo info);
        void InvokeViewRemoved(ITextLineBaseInfo info);
        void InvokeMouseDown(ITextLineColumnInfo cinfo, MouseButtonEventArgs e);
        void InvokeMouseUp(ITextLineColumnInfo cinfo, MouseButtonEventArgs e);
        void InvokeMouseMove(ITextLineColumnInfo cinfo, MouseEventArgs e);
        void InvokeMouseLeave(ITextLineColumnInfo cinfo, MouseEventArgs e);
        void InvokeMouseEnter(ITextLineColumnInfo cinfo, MouseEventArgs e);
        void InvokeMouseWheel(ITextLineColumnInfo cinfo, MouseWheelEventArgs e);
        void InvokeDoubleClick(ITextLineColumnInfo cinfo, MouseEventArgs e);
    }
}
