using ICSharpCode.AvalonEdit;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// A code view of a function block: the editor, or the read-only view of a comparison.
    /// Models reach their view through it, so they load where WPF is missing.
    /// </summary>
    public interface IFuncBlockViewModel : IViewModel
    {
        /// <summary>
        /// The text shown.
        /// </summary>
        string Code { get; set; }

        /// <summary>
        /// Line and column of an offset of the text, of the caret by default.
        /// </summary>
        TextViewPosition? GetPosition(int offset = -1);
    }
}
