using System;
using System.Reflection;
using SelsaRen.Common.Misc;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Name and version of this application, read from its assembly attributes.
    /// </summary>
    public class ProductInfo : IProductInfo
    {
        public static ProductInfo Instance { get; } = new ProductInfo();

        public override string ProductName =>
            ((AssemblyProductAttribute)Attribute.GetCustomAttribute(typeof(ProductInfo).Assembly, typeof(AssemblyProductAttribute))).Product;

        public override Version Version => typeof(ProductInfo).Assembly.GetName().Version;
    }
}
