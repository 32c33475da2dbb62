using System;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Text-view data attached to a ladder diagram.
    /// </summary>
    public interface ITextLineDiagramInfo : IDisposable
    {
    }
}
