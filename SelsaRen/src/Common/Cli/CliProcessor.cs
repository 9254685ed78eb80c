using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SelsaRen.Common.Cli
{
    /// <summary>
    /// Runs a tool from the command line: parses its switches, validates them, processes, and
    /// turns a <see cref="CliException"/> into its exit code.
    /// </summary>
    public abstract class CliProcessor
    {
        private CliSwitchCollection m_switches;

        protected abstract CliSwitchCollection CreateSwitches();

        /// <summary>The tool's options, as text.</summary>
        protected abstract string AppOptionsAsString { get; }

        /// <summary>Where users get help; shown under the usage when set.</summary>
        protected abstract string ProductSupportForum { get; }

        protected abstract void InitializeAndValidateOptions(CliSwitchCollection switches);

        protected abstract int Process();

        /// <summary>Runs the tool with the arguments; returns the exit code.</summary>
        public int Process(string[] args)
        {
            m_switches = CreateSwitches();
            try
            {
                if (args.Any(a => a == "/?" || a == "-?" || string.Equals(a, "/help", StringComparison.OrdinalIgnoreCase)))
                {
                    WriteUsage();
                    return 0;
                }
                m_switches.Parse(args);
                InitializeAndValidateOptions(m_switches);
                return Process();
            }
            catch (CliException e)
            {
                WriteLine(e.Message);
                return e.CliErrorCode;
            }
        }

        private void WriteUsage()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Usage: {0} /switch:value ...", entry == null ? "" : Path.GetFileName(entry.Location)).AppendLine();
            m_switches.WriteUsage(text);
            if (!string.IsNullOrEmpty(ProductSupportForum))
                text.AppendLine().AppendLine("Support: " + ProductSupportForum);
            WriteLine(text.ToString());
        }

        public void WriteLine(string text)
        {
            Misc.Console.WriteLine(text);
        }

        /// <summary>Writes the line only with the verbose switch.</summary>
        protected void WriteVerboseLine(string text)
        {
            if (m_switches.Verbose)
                WriteLine(text);
        }

        /// <summary>Writes the text, without a line break, only with the verbose switch.</summary>
        protected void WriteVerbose(string text)
        {
            if (m_switches.Verbose)
                System.Console.Write(text);
        }
    }
}
