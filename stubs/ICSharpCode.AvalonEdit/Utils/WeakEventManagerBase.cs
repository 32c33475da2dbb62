// Stand-in for AvalonEdit's weak event manager base: one manager type per event, with static AddListener.
using System.Windows;

namespace ICSharpCode.AvalonEdit.Utils
{
    /// <summary>
    /// A WeakEventManager for one event of TEventSource; listeners receive it through
    /// IWeakEventListener.ReceiveWeakEvent with typeof(TManager) as the manager type.
    /// </summary>
    public abstract class WeakEventManagerBase<TManager, TEventSource> : WeakEventManager
        where TManager : WeakEventManagerBase<TManager, TEventSource>, new()
        where TEventSource : class
    {
        public static void AddListener(TEventSource source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        private static TManager CurrentManager
        {
            get
            {
                var manager = (TManager)GetCurrentManager(typeof(TManager));
                if (manager == null)
                {
                    manager = new TManager();
                    SetCurrentManager(typeof(TManager), manager);
                }
                return manager;
            }
        }

        protected sealed override void StartListening(object source)
        {
            StartListening((TEventSource)source);
        }

        protected sealed override void StopListening(object source)
        {
            StopListening((TEventSource)source);
        }

        protected abstract void StartListening(TEventSource source);

        protected abstract void StopListening(TEventSource source);
    }
}
