using System;
using System.Reflection;

namespace SelsaRen.Common.Cli
{
    /// <summary>Another name of an enum value of a <see cref="CliEnumSwitch"/>.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CliAliasAttribute : Attribute
    {
        public CliAliasAttribute(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; }
    }

    /// <summary>Help text of an enum value, read from a resource class.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CliDescriptionAttribute : Attribute
    {
        private readonly string m_resourceKey;
        private readonly Type m_resourceType;

        public CliDescriptionAttribute(string resourceKey, Type resourceType)
        {
            m_resourceKey = resourceKey;
            m_resourceType = resourceType;
        }

        /// <summary>The text of the static resource property named by the key.</summary>
        public string Description
        {
            get
            {
                PropertyInfo property = m_resourceType.GetProperty(m_resourceKey,
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                return property == null ? m_resourceKey : (string)property.GetValue(null, null);
            }
        }
    }
}
