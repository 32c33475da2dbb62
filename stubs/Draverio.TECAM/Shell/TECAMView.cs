// Stand-in for the cam-curve library's TECAMView, the profile editor TECAMDialog.xaml hosts: a plain empty panel.
using System.Windows.Controls;
using System.Windows.Media;

namespace Draverio.TECAM.Shell
{
    /// <summary>
    /// Takes the editor's place in the dialog; it shows nothing and edits nothing.
    /// </summary>
    public class TECAMView : UserControl
    {
        public TECAMView()
        {
            Background = Brushes.White;
            MinWidth = 400;
            MinHeight = 300;
        }
    }
}
