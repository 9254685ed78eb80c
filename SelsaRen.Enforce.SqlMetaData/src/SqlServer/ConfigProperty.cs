using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a WMI configuration property.
    /// </summary>
    public sealed class ConfigProperty
    {
        /// <summary>
        /// Initializes a new instance of the ConfigProperty class.
        /// </summary>
        /// <param name="aSmoConfigProperty">The wrapped Smo.ConfigProperty object.</param>
        internal ConfigProperty(Microsoft.SqlServer.Management.Smo.ConfigProperty aSmoConfigProperty)
        {
            // This is a thin wrapper. Every property reads through to the wrapped SMO object on
            // each access, so values are not snapshotted.
            this.smoConfigProperty = aSmoConfigProperty;
        }

        /// <summary>
        /// Gets the value currently configured for a WMI property.
        /// </summary>
        public int ConfigValue
        {
            // ConfigValue is the configured value. It can differ from RunValue until the setting
            // takes effect.
            get { return smoConfigProperty.ConfigValue; }
        }

        /// <summary>
        /// Gets a Boolean value that specifies whether the WMI property is an advanced option.
        /// </summary>
        public bool IsAdvanced
        {
            get { return smoConfigProperty.IsAdvanced; }
        }

        /// <summary>
        /// Gets a Boolean value that specifies whether the WMI property is dynamic.
        /// </summary>
        public bool IsDynamic
        {
            get { return smoConfigProperty.IsDynamic; }
        }

        /// <summary>
        /// Gets the maximum value for the WMI property.
        /// </summary>
        public int Maximum
        {
            // Maximum and Minimum give the allowed range for ConfigValue, as reported by SMO.
            get { return smoConfigProperty.Maximum; }
        }

        /// <summary>
        /// Gets the minimum value for the WMI property.
        /// </summary>
        public int Minimum
        {
            get { return smoConfigProperty.Minimum; }
        }

        /// <summary>
        /// Gets the currently running value for the WMI property.
        /// </summary>
        public int RunValue
        {
            // RunValue is the value currently in effect. It can lag behind ConfigValue for
            // settings that are not dynamic.
            get { return smoConfigProperty.RunValue; }
        }

        private readonly Microsoft.SqlServer.Management.Smo.ConfigProperty smoConfigProperty;
    }
}
