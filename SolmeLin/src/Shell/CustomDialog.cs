using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SolmeLin.Shell
{
    /// <summary>
    /// Base of the shell's dialogs. Each dialog raises its own Ensure, Cancel and button events;
    /// this base only locks closing and raises Help on F1. Dialogs declare their own Dispose,
    /// which hides this one.
    /// </summary>
    public class CustomDialog : Window, IDisposable
    {
        private bool canclose;

        public CustomDialog()
        {
            canclose = true;
        }

        /// <summary>
        /// While false, every attempt to close the dialog is cancelled (dialogs set it while they
        /// monitor a running device).
        /// </summary>
        public bool CanClose
        {
            get { return canclose; }
            set { canclose = value; }
        }

        /// <summary>
        /// Raised when F1 is pressed without modifiers and nothing has handled the key. Dialogs
        /// with a Help button declare their own Help event, which hides this one.
        /// </summary>
        public event RoutedEventHandler Help;

        /// <summary>
        /// Drops the Help subscribers, so the dialog keeps no outside handler alive.
        /// </summary>
        public void Dispose()
        {
            Help = null;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!canclose)
                e.Cancel = true;
            base.OnClosing(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.Key == Key.F1 && Keyboard.Modifiers == ModifierKeys.None)
                Help?.Invoke(this, new RoutedEventArgs());
        }
    }
}
