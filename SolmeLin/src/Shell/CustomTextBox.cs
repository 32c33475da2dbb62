using System.Windows.Controls;

namespace SolmeLin.Shell
{
    /// <summary>
    /// The text box the shell's dialogs are built from. It keeps every TextBox behaviour and takes
    /// TextBox's default style.
    /// </summary>
    public class CustomTextBox : TextBox
    {
    }
}
