/*
 * A dialog whose whole content is a ValueModifyPanel built from the object passed in. Pressing
 * Escape closes it. Dispose detaches the panel from the dialog before disposing of it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    public partial class ValueModifyDialog : CustomDialog, IDisposable
    {
        public ValueModifyDialog(object _core)
        {
            InitializeComponent();
            mainpanel = new ValueModifyPanel(_core);
            // Replaces whatever content InitializeComponent set with the panel.
            Content = mainpanel;
            KeyDown += OnDialogKeyDown;
        }

        private void OnDialogKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
                Close();
        }

        public void Dispose()
        {
            // The panel is taken out of Content before it is disposed, so the dialog no longer
            // shows it.
            Content = null;
            mainpanel.Dispose();
            mainpanel = null;
        }

        private ValueModifyPanel mainpanel;
    }
}
