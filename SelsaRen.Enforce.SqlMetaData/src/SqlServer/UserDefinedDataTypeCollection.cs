/*
 * Builds a database's list of user-defined data types from the scripter's types. Assembly-backed
 * types are left out, and so are Sql2008Type entries flagged as table types. Every other type,
 * including ones that are not Sql2008Type, is wrapped. ActiveUserDefinedDataType is a slot only
 * callers assign.
 */
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Access UserDefinedDataType metadata of the database object.
	/// </summary>
	public sealed class UserDefinedDataTypeCollection : SqlObjectsBase<UserDefinedDataType>
	{
        private readonly Database parent;

        private UserDefinedDataType current;

        internal UserDefinedDataTypeCollection(Database aDatabase)
		{
            this.parent = aDatabase;

            foreach (Sql2005Type type in aDatabase.Scripter.DataTypes)
			{
                // Types implemented by an assembly are excluded.
                if (!type.IsAssemblyType)
				{
                    // A type that is not a Sql2008Type passes the first test and is kept. A
                    // Sql2008Type is kept only when IsTableType is false, so table types are
                    // dropped.
                    if (!(type is Sql2008Type) || !(type as Sql2008Type).IsTableType)
                    {
                        Add(new UserDefinedDataType(type, aDatabase));
                    }
				}
			}            
		}

	    /// <summary>
		/// Gets the parent collection.
		/// </summary>
		/// <value>The database.</value>
        public Database Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// The collection never sets this; it stays null until a caller assigns a type.
        /// </summary>
        public UserDefinedDataType ActiveUserDefinedDataType
        {
            get { return this.current; }
            set { this.current = value; }
        }
	}
}
