using System;
using SolmeLin.Core.Communication;
using SolmeLin.Core.Models;
using SolmeLin.Core.Simulate;
using SolmeLin.Shell.Windows;

namespace SolmeLin
{
    /// <summary>
    /// The model side of the façade: it owns the value manager and holds the open project. The
    /// window side (message boxes, icons, navigation, property dialogs, main window) is supplied by
    /// the host that derives from this class.
    /// </summary>
    public abstract class InteractionFacade : IInteractionFacade
    {
        private IValueManager valuemanager;
        private ISimulateManager simulatemanager;
        private ICommunicationManager communicationmanager;
        private IProjectModel project;

        protected InteractionFacade()
        {
            valuemanager = new Core.Models.ValueManager();
            simulatemanager = new SimulateManager(this);
            communicationmanager = new CommunicationManager();
        }

        public IValueManager ValueManager { get { return valuemanager; } }
        public ISimulateManager SimulateManager { get { return simulatemanager; } }
        public ICommunicationManager CommunicationManager { get { return communicationmanager; } }

        /// <summary>
        /// Replacing the project disposes the one open before.
        /// </summary>
        public IProjectModel Project
        {
            get { return project; }
            set
            {
                if (project == value) return;
                IProjectModel old = project;
                project = value;
                old?.Dispose();
            }
        }

        public event EventHandler LanguageChanged;

        protected void InvokeLanguageChanged()
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        public event IWindowEventHandler PostIWindowEvent;

        /// <summary>
        /// Hands on an event posted by a shell window to every PostIWindowEvent listener.
        /// </summary>
        protected void InvokePostIWindowEvent(IWindow sender, IWindowEventArgs e)
        {
            PostIWindowEvent?.Invoke(sender, e);
        }

        public abstract LocalizedMessageResult ShowError(string message);
        public abstract LocalizedMessageResult ShowWarning(string message);
        public abstract LocalizedMessageResult ShowInfo(string message);
        public abstract object CreateIcon(object owner, int iconIndex, int width, int height);
        public abstract void Navigate(LadderUnitModel unit);
        public abstract void ShowElementPropertyDialog(LadderUnitModel unit);
        public abstract object MainWindow { get; }

        /// <summary>
        /// Takes the view off its chart's canvas.
        /// </summary>
        public virtual void DisposeSFCUnit(ISFCUnitViewModel view)
        {
            view.CVParent = null;
        }
    }
}
