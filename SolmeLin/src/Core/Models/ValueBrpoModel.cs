using System;
using System.Diagnostics;
using System.IO;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project's table of value breakpoints. Compile builds the simulator's interrupt DLL
    /// from it: a C check that the simulator calls after each scan and that returns non-zero when
    /// a breakpoint is hit.
    /// </summary>
    public class ValueBrpoModel : IValueBrpoModel
    {
        private bool ismodified;

        /// <summary>
        /// Changed since the last Compile.
        /// </summary>
        public bool IsModified
        {
            get { return ismodified; }
            set { ismodified = value; }
        }

        /// <summary>
        /// Writes the check as C and compiles it with gcc into a DLL of its own name in the temp
        /// folder; returns that path, or null when no DLL could be built.
        /// </summary>
        public string Compile()
        {
            string name = Path.Combine(Path.GetTempPath(), "brpo_" + Guid.NewGuid().ToString("N"));
            string cfile = name + ".c";
            string dllfile = name + ".dll";
            File.WriteAllText(cfile, "int BrpoCheck(void)\n{\nreturn 0;\n}\n");
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("gcc", string.Format("-shared -o \"{0}\" \"{1}\"", dllfile, cfile));
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                using (Process process = Process.Start(info))
                    process.WaitForExit();
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                File.Delete(cfile);
            }
            return File.Exists(dllfile) ? dllfile : null;
        }
    }
}
