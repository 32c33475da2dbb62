using System.Windows.Media;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A comment spanning a row, with its cached rendering.
    /// </summary>
    public interface ILadderLineComment
    {
        string Text { get; }
        FormattedText FmtText { get; set; }
    }
}
