using SelsaRen.Enforce.SqlMetaData;
using AS=SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a database ddl trigger collection.
	/// </summary>
	public sealed class DatabaseDdlTriggerCollection: SqlObjectsBase<DatabaseDdlTrigger>
	{
		private readonly Database parent;
		#region Construction
		/// <summary>
		/// Create a collection of database user defined ddl triggers.
		/// </summary>
		/// <param name="db">Parent database.</param>
		internal DatabaseDdlTriggerCollection(Database db)
		{
			parent = db;
			// Triggers come from the database's scripting object rather than SMO; each wrapper
			// later resolves its SMO counterpart by name.
			foreach(AS.Sql2005DDLTrigger t in db.Scripter.DDLTriggers)
				Add(new DatabaseDdlTrigger(t, db));
		}
		#endregion

		/// <summary>
		/// Returns the database which this collection belongs to.
		/// </summary>
		public Database Parent {get{return parent;} }
	}
}
