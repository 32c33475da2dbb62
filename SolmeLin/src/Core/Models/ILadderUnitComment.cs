using System.Windows.Media;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A comment placed in a cell, with its cached rendering.
    /// </summary>
    public interface ILadderUnitComment : ILadderUnitModel
    {
        string Text { get; }
        FormattedText FmtText { get; set; }
    }
}
