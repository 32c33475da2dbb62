// Stand-in for AvalonEdit's LayerInsertionPosition: where TextView.InsertLayer puts a layer.
namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// Place of a new layer relative to a known one.
    /// </summary>
    public enum LayerInsertionPosition
    {
        /// <summary>Drawn just before (under) the known layer.</summary>
        Below,
        /// <summary>Takes the known layer's place; the old one is no longer drawn.</summary>
        Replace,
        /// <summary>Drawn just after (over) the known layer.</summary>
        Above
    }
}
