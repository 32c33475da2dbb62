/*
 * Event arguments that carry either a text string or an IValueInfo, each set once in the
 * constructor and read-only from outside.
 */
using System;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    public class ValueBoardTextEventArgs : EventArgs
    {
        public string Text { get; private set; }

        public ValueBoardTextEventArgs(string _text)
        {
            Text = _text;
        }
    }

    public class ValueBoardValueEventArgs : EventArgs
    {
        public IValueInfo Value { get; private set; }

        public ValueBoardValueEventArgs(IValueInfo _value)
        {
            Value = _value;
        }
    }
}
