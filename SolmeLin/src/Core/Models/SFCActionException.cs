/*
 * An exception type that only passes its message to Exception.
 */
using System;
namespace SolmeLin.Core.Models
{
    public class SFCActionException : Exception
    {
        public SFCActionException(string _message)
            : base(_message)
        {

        }
    }
}
