using System;

namespace SelsaRen.Common.Misc
{
    /// <summary>
    /// Name and version of a product, for its messages and crash reports.
    /// </summary>
    public abstract class IProductInfo
    {
        public abstract string ProductName { get; }

        public abstract Version Version { get; }

        /// <summary>Extra text for crash reports; none by default.</summary>
        public virtual string AdditionalInformation => string.Empty;
    }
}
