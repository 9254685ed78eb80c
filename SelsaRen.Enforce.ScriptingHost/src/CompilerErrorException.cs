/*
 * Carries the CompilerErrorCollection of a failed compile; ScriptHost throws it whenever the
 * compiler returns a nonzero native value, before any instance is created.
 */
using System;
using System.CodeDom.Compiler;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// An exception that contains compiler error messages.
    /// </summary>
    public class CompilerErrorException : Exception
    {
        private readonly CompilerErrorCollection errors;

        /// <summary>
        /// Internal, so only this assembly can raise it.
        /// </summary>
        internal CompilerErrorException(CompilerErrorCollection errors) : base("Compiler Errors.")
        {
            this.errors = errors;
        }

        public CompilerErrorCollection Errors
        {
            get
            {
                return errors;
            }
        }
    }
}
