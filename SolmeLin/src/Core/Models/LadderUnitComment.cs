/*
 * A unit-comment model that stores its text and a cached formatted rendering.
 */
using System;
using System.Windows.Media;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class LadderUnitComment : LadderUnitModel, ILadderUnitComment
    {
        string text;
        object fmttext;

        public LadderUnitComment(LadderNetworkModel _parent) 
            : base(_parent, Types.UNITCOMMENT)
        { text = String.Empty; }

        /// <summary>
        /// Setting Text discards the cached FmtText so no stale rendering is kept, then raises
        /// PropertyChanged("Text").
        /// </summary>
        public string Text { get { return text; } set { text = value; fmttext = null; InvokePropertyChanged("Text"); } }
        public FormattedText FmtText { get { return (FormattedText)fmttext; } set { fmttext = value; } }
    }
}
