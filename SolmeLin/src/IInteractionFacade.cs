using System;
using SolmeLin.Core.Communication;
using SolmeLin.Core.Models;
using SolmeLin.Core.Simulate;
using SolmeLin.Shell.Windows;

namespace SolmeLin
{
    /// <summary>
    /// The single application-wide façade: the open project and its value manager, message boxes,
    /// toolbar icons, navigation to a ladder unit and its property dialog, and the main window.
    /// </summary>
    public interface IInteractionFacade
    {
        IProjectModel Project { get; }
        IValueManager ValueManager { get; }
        ISimulateManager SimulateManager { get; }
        ICommunicationManager CommunicationManager { get; }

        LocalizedMessageResult ShowError(string message);
        LocalizedMessageResult ShowWarning(string message);
        LocalizedMessageResult ShowInfo(string message);

        /// <summary>
        /// Cuts icon number iconIndex of the toolbar strip at the given size for owner (a menu item
        /// or a button); the result goes into its Icon or Content.
        /// </summary>
        object CreateIcon(object owner, int iconIndex, int width, int height);

        /// <summary>
        /// Raised after the UI language has been switched.
        /// </summary>
        event EventHandler LanguageChanged;

        void Navigate(LadderUnitModel unit);
        void ShowElementPropertyDialog(LadderUnitModel unit);

        /// <summary>
        /// Takes back the view of an SFC unit that its chart no longer shows.
        /// </summary>
        void DisposeSFCUnit(ISFCUnitViewModel view);

        object MainWindow { get; }

        /// <summary>
        /// Re-raises every event a shell window posts.
        /// </summary>
        event IWindowEventHandler PostIWindowEvent;
    }
}
