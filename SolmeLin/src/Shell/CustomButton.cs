using System.Windows.Controls;

namespace SolmeLin.Shell
{
    /// <summary>
    /// The button the shell's dialogs are built from. It keeps every Button behaviour (Click,
    /// IsCancel, Content) and takes Button's default style.
    /// </summary>
    public class CustomButton : Button
    {
    }
}
