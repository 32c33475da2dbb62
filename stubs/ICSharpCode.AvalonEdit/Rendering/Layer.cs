// Stand-in for AvalonEdit's Layer: base of the drawing layers of a TextView (SolmeLin's HintLayer and ComparePairLayer derive from it).
using System.Windows;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// A drawing surface over the whole text view, in the view's coordinates (line 1 at the top,
    /// column 0 at the left). It does not take mouse input.
    /// </summary>
    public class Layer : UIElement
    {
        private TextView owner;
        private KnownLayer knownlayer;

        protected Layer(TextView _textview, KnownLayer _knownlayer)
        {
            owner = _textview;
            knownlayer = _knownlayer;
            IsHitTestVisible = false;
        }

        internal TextView Owner
        {
            get { return owner; }
        }

        internal KnownLayer Kind
        {
            get { return knownlayer; }
        }
    }
}
