/*
 * Holds the simulator's exception types and a timer thread that keeps breakpoint code loaded in
 * the simulation DLL. On each Handle, a modified breakpoint model is compiled, its file is loaded,
 * and the previously loaded file is deleted.
 */
using System;
using SolmeLin.Threads;

namespace SolmeLin.Core.Simulate
{
    public class SimulateException : Exception
    {
        private bool iscritical;
        public bool IsCritical { get { return iscritical; } }

        public SimulateException(string _msg, bool _iscritical) : base(_msg)
        {
            iscritical = _iscritical;
        }
    }

    /// <summary>
    /// This timeout is not critical; its base passes false.
    /// </summary>
    public class WDTTimeoutException : SimulateException
    {
        public WDTTimeoutException() : base("(错误码=10)WDT看门狗定时器访问超时。", false) { }
    }

    public class ValueBrpoManager : TimerThreadManager, IValueBrpoManager
    {
        private ISimulateManager parent;

        public ValueBrpoManager(ISimulateManager _parent) : base("软元件断点", false, false)
        {
            parent = _parent;
            TimeSpan = 500;
        }

        public ISimulateManager Parent { get { return parent; } }

        public IInteractionFacade IFParent { get { return parent?.IFParent; } }

        public SolmeLin.Core.Models.ValueBrpoModel Core { get { return (SolmeLin.Core.Models.ValueBrpoModel)IFParent?.Project?.ValueBrpo; } }

        protected override void Handle()
        {
            if(Core!=null && Core.IsModified && SimulateDllModel.IsDllAlive() > 0)
            {
                // The flag is cleared before compiling, so a change that marks the model modified
                // again during the compile is picked up on a later pass.
                Core.IsModified = false;
                if (!ThAlive) return;
                string str = Core.Compile();
                if (!ThAlive) return;
                if (!System.IO.File.Exists(str)) return;
                // Retries every 10 ms until SetItrpDll returns 0 or the thread stops.
                while (ThAlive && SimulateDllModel.SetItrpDll(str) != 0)
                {
                    System.Threading.Thread.Sleep(10);
                }
                // The old file is removed only when its path differs from the new one.
                if(lastdllpath != null && System.IO.File.Exists(lastdllpath) && !lastdllpath.Equals(str))
                {
                    System.IO.File.Delete(lastdllpath);
                }
                lastdllpath = str;
            }
        }
        private string lastdllpath;

        protected override void Before()
        {
            base.Before();
            lastdllpath = null;
            // Forces the first Handle after start to compile and load, even without edits.
            if (Core != null) Core.IsModified = true;
        }
    }
}
