/*
 * Sealed exception that only internal code can construct; it carries just a message.
 */
using System;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class MetadataLoadException : Exception
    {
        internal MetadataLoadException(string message) : base(message)
        {
        }
    }
}
