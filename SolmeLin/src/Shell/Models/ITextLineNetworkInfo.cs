using System;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// Text-view data attached to a network.
    /// </summary>
    public interface ITextLineNetworkInfo : IDisposable
    {
    }
}
