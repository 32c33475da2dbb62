using System.Threading;

namespace SolmeLin.Threads
{
    /// <summary>
    /// A named worker thread. Start runs Before() once on the thread, then Handle() every
    /// TimeSpan milliseconds until Stop; ThAlive turns false as soon as a stop is asked for, so a
    /// long Handle can leave early.
    /// </summary>
    public abstract class TimerThreadManager
    {
        private string name;
        private bool isforeground;
        private bool ishighpriority;
        private int timespan;
        private volatile bool thalive;
        private Thread thread;

        /// <summary>
        /// A foreground thread keeps the program running until it stops; a high priority one is
        /// scheduled above normal.
        /// </summary>
        protected TimerThreadManager(string _name, bool _isforeground, bool _ishighpriority)
        {
            name = _name;
            isforeground = _isforeground;
            ishighpriority = _ishighpriority;
            timespan = 100;
        }

        public string Name { get { return name; } }

        /// <summary>
        /// Pause between two calls of Handle, in milliseconds.
        /// </summary>
        public int TimeSpan
        {
            get { return timespan; }
            set { timespan = value; }
        }

        public bool ThAlive { get { return thalive; } }

        /// <summary>
        /// Starts the thread; does nothing while it runs.
        /// </summary>
        public void Start()
        {
            if (thread != null) return;
            thalive = true;
            thread = new Thread(Run);
            thread.Name = name;
            thread.IsBackground = !isforeground;
            if (ishighpriority) thread.Priority = ThreadPriority.AboveNormal;
            thread.Start();
        }

        /// <summary>
        /// Asks the thread to stop and waits for it, unless called from the thread itself.
        /// </summary>
        public void Stop()
        {
            Thread old = thread;
            if (old == null) return;
            thalive = false;
            if (old != Thread.CurrentThread) old.Join();
            thread = null;
        }

        private void Run()
        {
            Before();
            while (thalive)
            {
                Handle();
                if (thalive) Thread.Sleep(timespan);
            }
        }

        protected virtual void Before()
        {
        }

        protected abstract void Handle();
    }
}
