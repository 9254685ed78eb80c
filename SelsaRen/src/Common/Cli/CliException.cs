using System;

namespace SelsaRen.Common.Cli
{
    /// <summary>
    /// A command-line failure; the process ends with <see cref="CliErrorCode"/>.
    /// </summary>
    public class CliException : Exception
    {
        public CliException(int code, string message) : base(message)
        {
            CliErrorCode = code;
        }

        /// <summary>Exit code of the process.</summary>
        public int CliErrorCode { get; }
    }
}
