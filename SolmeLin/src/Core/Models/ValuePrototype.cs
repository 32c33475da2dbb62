using SolmeLin.Utility;
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// An address template built from a base and an offset alone, with no parent unit or format.
    /// </summary>
    public class ValuePrototype : ValueModel, IValuePrototype
    {
        private string _originText;

        public ValuePrototype(Bases _bas, int _ofs)
            : base(null, null)
        {
            this.bas = _bas;
            this.ofs = _ofs;
            if (bas == Bases.EXBASE_X || bas == Bases.EXBASE_Y)
            {
                // X and Y extension bases run the offset through IntToDex and pad it to at least
                // three digits.
                this.text = string.Format("{0:s}{1:d3}", NameOfBases[(int)bas], ValueConverter.IntToDex(ofs));
                this._originText = text;
            }
            else
            {
                // Other bases print the plain offset; for example, offset 5 appends "5". X and Y
                // offsets are octal, so X offset 8 prints as X10.
                this.text = string.Format("{0:s}{1:d}", NameOfBases[(int)bas], bas == Bases.X || bas == Bases.Y ? ValueConverter.IntToDex(ofs) : ofs);
                this._originText = text;
            }
            DisablePropertyChangedEventHandler();
        }

        /// <summary>
        /// Keeps the text exactly as it was built at construction.
        /// </summary>
        public string OriginText
        {
            get
            {
                return _originText;
            }
        }
    }
}
