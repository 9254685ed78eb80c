/*
 * Base for objects owned by one database. Every constructor passes the database's Server up to
 * SqlServerSubObject, which fixes the name and qualified name, and keeps the database in a public
 * readonly field that both Parent and ParentSqlObject return.
 */
namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// makes up the armory of classes with parent Database
	/// </summary>
	public abstract class DatabaseSubObject : SqlServerSubObject
    {
        public readonly Database Database;

        /// <summary>
        /// This public overload lets the base class build the qualified name from n alone. The
        /// internal overloads take it from qn, a scripter object or an SMO object instead.
        /// </summary>
        public DatabaseSubObject(Database database, string n) : base(database.Server, n)
		{ Database = database; }

		internal DatabaseSubObject(Database database, string n, string qn) : base(database.Server, n, qn)
		{ Database = database; }

		internal DatabaseSubObject(Database database, SelsaRen.Common.Scripting.ISqlObject obj) : base(database.Server, obj)
		{ Database = database; }

		internal DatabaseSubObject(Database database, SelsaRen.Common.Scripting.SqlSubObject obj) : base(database.Server, obj)
		{ Database = database; }

		internal DatabaseSubObject(Database database, Microsoft.SqlServer.Management.Smo.NamedSmoObject obj) : base(database.Server, obj)
		{ Database = database; }
		#region Properties

		public Database Parent
		{
			get
			{
				return Database;
			}//get
		}//Parent

		#endregion

		#region Properties overridden from RuledObjectBase

		/// <summary>
		/// By default rule evaluation climbs to the owning database. Subclasses such as
		/// PartitionFunctionParameter override this to point at a nearer owner.
		/// </summary>
		protected override Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
		{
			get { return Database; }
		}

		#endregion
	}//DatabaseSubObject
}
