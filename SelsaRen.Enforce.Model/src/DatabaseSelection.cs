using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Specialized;

namespace SelsaRen.Enforce.Model
{
     /// <summary>
    /// Class that represents database selection 
    /// </summary>
    [Serializable]
    public sealed class DatabaseSelection
    {
        /// <summary>
        /// Defaults to true to match DefaultValue(true), so XML without the attribute keeps the
        /// same value.
        /// </summary>
        private bool showSystemDatabases = true;
        private string serverName;
        private StringCollection checkedDatabases;
        private bool refreshMetadata;
       
        /// <summary>
        /// Indicates if metadata for stored database need to be refreshed
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool RefreshMetadata
        {
            get { return refreshMetadata; }
            set { refreshMetadata = value; }
        }
        /// <summary>
        /// Current server name
        /// </summary>
        [XmlAttribute]
        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        /// <summary>
        /// Indicates if system databases should be shown
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool ShowSystemDatabases
        {
            get { return showSystemDatabases; }
            set { showSystemDatabases = value; }
        }

        /// <summary>
        /// Returns collection of checked databases
        /// </summary>
        public StringCollection CheckedDatabases
        {
            // Lazily created so callers and XML deserialization can add to it without a null
            // check.
            get
            {
                if (checkedDatabases == null)
                    checkedDatabases = new StringCollection();

                return checkedDatabases;
            }
            set
            {
                // May be set to null; the next get then replaces it with a new empty collection.
                checkedDatabases = value;
            }
        }
    }
}
