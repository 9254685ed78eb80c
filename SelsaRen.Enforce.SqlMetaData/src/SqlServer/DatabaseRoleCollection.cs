/*
 * Holds the roles of one database, optionally filled from that database's scripter, plus a current
 * role that callers can set.
 */
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// collection of database role objects ...
	/// </summary>
	public sealed class DatabaseRoleCollection : SqlObjectsBase<DatabaseRole>
    {
        private readonly Database database;
		private DatabaseRole current;

        internal DatabaseRoleCollection(Database aDatabase, bool populateFromDatabase)
		{
			database = aDatabase;

			// When populateFromDatabase is false the collection starts empty; otherwise only
			// scripter roles whose ObjectClass is sbSqlServerRole are wrapped and other role kinds
			// are skipped.
			if(populateFromDatabase == true)
			{
				foreach(Sql2005Role sRole in aDatabase.Scripter.Roles)
				{
					if (sRole.ObjectClass == SqlObjClass.sbSqlServerRole)
                    {
                        Add(new DatabaseRole(sRole, aDatabase));
                    }
                }
            }
        }
		#region public properties
		public Database Parent
		{
			get { return this.database; }
		}//Parent
		/// <summary>
		/// Nothing here assigns ActiveRole, so it stays null until a caller sets it, and the setter
		/// does not check that the role belongs to this collection.
		/// </summary>
		public DatabaseRole ActiveRole
		{
			get { return this.current; }
			set { this.current = value; }
		}//ActiveRole
		#endregion
	}//DatabaseRoleCollection
}
