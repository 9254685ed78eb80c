using System;
using System.Runtime.InteropServices;

namespace SelsaRen.Common.Cli
{
    /// <summary>
    /// Gives a windowed executable a console for command-line mode: on Windows it attaches to the
    /// console of the parent process, which a start from the desktop lacks; elsewhere the standard
    /// streams already are the console.
    /// </summary>
    public static class ComConsole
    {
        private const int ATTACH_PARENT_PROCESS = -1;

        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int processId);

        [DllImport("kernel32.dll")]
        private static extern bool FreeConsole();

        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>Returns false when the process has no console to write to.</summary>
        public static bool InitializeConsoleMode(string[] args)
        {
            return !IsWindows || AttachConsole(ATTACH_PARENT_PROCESS);
        }

        public static void UninitializeConsoleMode()
        {
            System.Console.Out.Flush();
            if (IsWindows)
                FreeConsole();
        }
    }
}
