// Stand-in for AvalonEdit's KnownLayer: the built-in layers of a TextView, bottom to top.
namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// The layers a TextView starts with, in drawing order.
    /// </summary>
    public enum KnownLayer
    {
        /// <summary>Background of the selected text.</summary>
        Selection,
        /// <summary>The text.</summary>
        Text,
        /// <summary>The caret.</summary>
        Caret
    }
}
