// Stand-in for AvalonEdit's ISegment: a range of a document, implemented by SolmeLin's UserSegment and FuncBlockSegment.
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A range of text: Offset is the first character, EndOffset the one after the last.
    /// </summary>
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }
}
