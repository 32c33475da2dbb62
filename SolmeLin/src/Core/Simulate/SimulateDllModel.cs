using System.IO;

namespace SolmeLin.Core.Simulate
{
    /// <summary>
    /// Stands in for the simulator DLL, which can't be had: it runs no program and only keeps the
    /// state the IDE asks about — whether the simulator is loaded, and which interrupt DLL (the
    /// compiled value breakpoints) it holds.
    /// </summary>
    public static class SimulateDllModel
    {
        private static int alive;
        private static string itrpdll;

        /// <summary>
        /// Greater than 0 while the simulator is loaded.
        /// </summary>
        public static int IsDllAlive()
        {
            return alive;
        }

        public static void LoadDll()
        {
            alive = 1;
        }

        public static void FreeDll()
        {
            alive = 0;
            itrpdll = null;
        }

        /// <summary>
        /// The loaded interrupt DLL, null while none is.
        /// </summary>
        public static string ItrpDll { get { return itrpdll; } }

        /// <summary>
        /// Loads the DLL at path in place of the one before; 0 on success, -1 while the simulator
        /// is not loaded or the file is missing.
        /// </summary>
        public static int SetItrpDll(string path)
        {
            if (alive <= 0 || !File.Exists(path)) return -1;
            itrpdll = path;
            return 0;
        }
    }
}
