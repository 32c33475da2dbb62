using System;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// One displayed line of a text-line view.
    /// </summary>
    public interface ITextLineBaseInfo : IDisposable
    {
    }
}
