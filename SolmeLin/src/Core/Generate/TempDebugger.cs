using System.Diagnostics;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// Trace of the code generator, written to the debugger's output.
    /// </summary>
    public static class TempDebugger
    {
        public static void WriteLine(string text)
        {
            Debug.WriteLine(text);
        }
    }
}
