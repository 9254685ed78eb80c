using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a Transact-SQL DatabaseMapping object.
    /// </summary>
    public sealed class DatabaseMapping
    {
        /// <summary>
        /// Initializes a new instance of the DatabaseMapping class.
        /// </summary>
        /// <param name="mapping">A Smo.DatabaseMapping object.</param>
        internal DatabaseMapping(Microsoft.SqlServer.Management.Smo.DatabaseMapping mapping)
        {
            // The mapping is wrapped without copying, and every property reads through to it.
            this.smoMapping = mapping;
        }

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        public string DBName
        {
            get { return this.smoMapping.DBName; }
        }

        /// <summary>
        /// Gets the login that is associated with the user.
        /// </summary>
        public string LoginName
        {
            get { return this.smoMapping.LoginName; }
        }

        /// <summary>
        /// Gets the name of the database user.
        /// </summary>
        public string UserName
        {
            get { return this.smoMapping.UserName; }
        }

        /// <summary>
        /// Returns a string that represents the current DatabaseMapping.
        /// </summary>
        /// <returns>A string that represents the current DatabaseMapping.</returns>
        public override string ToString()
        {
            // The text comes straight from the SMO mapping's own ToString, so its format follows
            // SMO.
            return this.smoMapping.ToString();
        }

        /// <summary>
        /// Creates an array of DatabaseMapping objects from an array of Smo.DatabaseMapping objects.
        /// </summary>
        /// <param name="smoMappings">
        /// An array of Smo.DatabaseMapping objects to use when creating the objects.
        /// </param>
        /// <returns>The created DatabaseMapping array.</returns>
        static internal DatabaseMapping[] CreateFromSmo(
            Microsoft.SqlServer.Management.Smo.DatabaseMapping[] smoMappings)
        {
            // A null input gives an empty array rather than null, so callers can always enumerate
            // the result.
            if (smoMappings == null)
                return new DatabaseMapping[0];
            // The output has the same length and order as the input. Example: 3 SMO mappings
            // produce 3 wrappers at matching indexes. A null element inside the array is wrapped
            // as is.
            DatabaseMapping[] maps = new DatabaseMapping[smoMappings.Length];
            for (int i = 0; i < smoMappings.Length; i++)
                maps[i] = new DatabaseMapping(smoMappings[i]);
            return maps;
        }

        private readonly Microsoft.SqlServer.Management.Smo.DatabaseMapping smoMapping;
    }
}
