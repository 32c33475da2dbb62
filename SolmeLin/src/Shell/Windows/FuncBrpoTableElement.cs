using System.ComponentModel;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// A row of the function-block breakpoint table, linked both ways to its breakpoint.
    /// </summary>
    public class FuncBrpoTableElement : INotifyPropertyChanged
    {
        private FuncBrpoModel parent;

        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        public FuncBrpoTableElement(FuncBrpoModel _parent)
        {
            Parent = _parent;
        }

        /// <summary>
        /// Mirrors FuncBrpoModel.Element: the old breakpoint is unlinked first, and the check on
        /// the new one ends the mutual update.
        /// </summary>
        public FuncBrpoModel Parent
        {
            get { return parent; }
            set
            {
                if (parent == value) return;
                FuncBrpoModel o = parent;
                parent = null;
                if (o != null && o.Element != null)
                    o.Element = null;
                parent = value;
                if (parent != null && parent.Element != this)
                    parent.Element = this;
                PropertyChanged(this, new PropertyChangedEventArgs("Parent"));
            }
        }
    }
}
