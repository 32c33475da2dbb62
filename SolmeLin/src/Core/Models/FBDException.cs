using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Raised with a message when an FBD edit (drawing a line) cannot be carried out.
    /// </summary>
    public class FBDException : Exception
    {
        public FBDException(string _message)
            : base(_message)
        {
        }
    }
}
