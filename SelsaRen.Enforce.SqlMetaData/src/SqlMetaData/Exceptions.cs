using System;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// An error of the rule engine or of the rulebase's validation.
    /// </summary>
    public class EnforceException : Exception
    {
        private readonly RunResultScope runResult = RunResultScope.EnforceError;

        public EnforceException(string message) : base(message)
        {
        }

        public EnforceException(string message, RunResultScope aRunResult) : base(message)
        {
            runResult = aRunResult;
        }

        /// <summary>
        /// What the error is about, e.g. Validation.
        /// </summary>
        public RunResultScope RunResult
        {
            get { return runResult; }
        }
    }

    /// <summary>
    /// Thrown when a rule's condition is violated.
    /// </summary>
    public class ViolationException : Exception
    {
        public ViolationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown by a condition that ignores the object under check.
    /// </summary>
    public class IgnoreException : Exception
    {
        public IgnoreException()
        {
        }
    }

    /// <summary>
    /// A reported violation: the message and, for a violation of a part of the object, that
    /// sub-object, its context and the index in it.
    /// </summary>
    public class ViolateEventArgs : EventArgs
    {
        private readonly object subObject;
        private readonly object context;
        private readonly int index;
        private readonly string message;

        public ViolateEventArgs(string message)
        {
            this.message = message;
        }

        public ViolateEventArgs(object subObject, object context, int index, string message)
        {
            this.subObject = subObject;
            this.context = context;
            this.index = index;
            this.message = message;
        }

        public object SubObject
        {
            get { return subObject; }
        }

        public object Context
        {
            get { return context; }
        }

        public int Index
        {
            get { return index; }
        }

        public string Message
        {
            get { return message; }
        }
    }
}
