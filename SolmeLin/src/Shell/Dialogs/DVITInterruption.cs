/*
 * Wraps one Enum_DVITInterruption value, working out at construction the values its properties
 * expose, and builds its display text from resources.
 */
using System;
using System.Text;
using System.Windows;

namespace SolmeLin.Shell.Dialogs
{
    public class DVITInterruption
    {
        private Enum_DVITInterruption e;
        private Boolean isaddresseditable;
        private String signalbase;

        public DVITInterruption(Enum_DVITInterruption _e)
        {
            e = _e;
            // Decided only by the enum's underlying number: values of 18 and above are editable.
            isaddresseditable = (Int32)e >= 18;
            // Keeps the first character of the member's name.
            signalbase = e.ToString().Substring(0, 1);
        }

        override public String ToString()
        {
            // ResourceManager.GetString returns null when no resource exists under this key.
            return Properties.Resources.ResourceManager.GetString("DVITInterruption_" + e.ToString());
        }

        public Enum_DVITInterruption E { get { return e; } }
        public Boolean IsAddressEditable { get { return isaddresseditable; } }
        public String SignalBase { get { return signalbase; } }
    }
}
