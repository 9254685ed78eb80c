/*
 * Wraps a table's foreign key as the metadata library reads it, with its Table serving both as
 * Parent and as the parent for rules. Columns is built on the first read, and Script asks the
 * library for the CREATE statement.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a foreign key of a table.
	/// </summary>
	public sealed class ForeignKey : DatabaseSubObject, SqlMetaData.IScriptable
	{
		private readonly SqlForeignKey scripterForeignKey;
		private readonly Table table;
		private ForeignKeyColumnCollection columns;

		internal ForeignKey(SqlForeignKey fk, Table t) : base(t.Database, fk)
		{
			scripterForeignKey = fk;
			table = t;
		}

		/// <summary>
		/// The referencing columns, each with the column it references.
		/// </summary>
		public ForeignKeyColumnCollection Columns
		{
			get { return columns ?? (columns = new ForeignKeyColumnCollection(this)); }
		}

		public Table Parent
		{
			get { return table; }
		}

		internal SqlForeignKey ScripterForeignKey
		{
			get { return scripterForeignKey; }
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get { return table; }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.ForeignKey; }
		}

		public string Script()
		{
			string sql;
			// ScriptCreate fills sql through its out parameter. Nothing is cached, so each call
			// scripts the key again.
			scripterForeignKey.ScriptCreate(out sql);
			return sql;
		}
	}
}
