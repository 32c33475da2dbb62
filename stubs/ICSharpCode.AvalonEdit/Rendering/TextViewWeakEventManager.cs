// Stand-in for AvalonEdit's TextViewWeakEventManager: weak subscriptions to a TextView's redraw events.
using ICSharpCode.AvalonEdit.Utils;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// Weak event managers for the events after which layers must redraw.
    /// </summary>
    public static class TextViewWeakEventManager
    {
        /// <summary>
        /// Raised when the lines on screen change: the text, or the font, changed.
        /// </summary>
        public sealed class VisualLinesChanged : WeakEventManagerBase<VisualLinesChanged, TextView>
        {
            protected override void StartListening(TextView source)
            {
                source.VisualLinesChanged += DeliverEvent;
            }

            protected override void StopListening(TextView source)
            {
                source.VisualLinesChanged -= DeliverEvent;
            }
        }

        /// <summary>
        /// Raised when the editor scrolls.
        /// </summary>
        public sealed class ScrollOffsetChanged : WeakEventManagerBase<ScrollOffsetChanged, TextView>
        {
            protected override void StartListening(TextView source)
            {
                source.ScrollOffsetChanged += DeliverEvent;
            }

            protected override void StopListening(TextView source)
            {
                source.ScrollOffsetChanged -= DeliverEvent;
            }
        }
    }
}
