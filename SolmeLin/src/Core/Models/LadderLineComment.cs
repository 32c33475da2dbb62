/*
 * Holds the text of a row's line comment and a cached FormattedText for drawing it. Assigning Text
 * drops the cache, so the view must build and store a fresh one.
 */
using System.Windows.Media;

namespace SolmeLin.Core.Models
{
    public class LadderLineComment : LadderUnitModel, ILadderLineComment
    {
        private string text;
        // Held as object so that the model loads where WPF is absent.
        private object fmttext;

        public LadderLineComment(LadderNetworkModel _parent)
            : base(_parent, Types.LINECOMMENT)
        {
            this.text = string.Empty;
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                // Without this, a rendering of the old text would keep being drawn.
                fmttext = null;
                InvokePropertyChanged("Text");
            }
        }

        public FormattedText FmtText
        {
            get
            {
                return (FormattedText)fmttext;
            }
            set
            {
                fmttext = value;
            }
        }
    }
}
