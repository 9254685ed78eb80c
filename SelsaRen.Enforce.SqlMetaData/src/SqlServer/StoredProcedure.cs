/*
 * Wraps one procedure from the scripting metadata as a schema object of a Database. ID, the system
 * flag and the script from ScriptCreate come from that metadata. The text header and body come
 * from the SMO procedure with the same name and schema in the database's SmoDatabase. That SMO
 * object and the parameter collection are each created on first use and then kept.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a stored procedure; its definition and parameters come from the metadata library.
	/// </summary>
	public sealed class StoredProcedure : SchemaSqlObject, SqlMetaData.IScriptable
	{
		private readonly Sql2005Procedure scripterProcedure;
		private Microsoft.SqlServer.Management.Smo.StoredProcedure smoProcedure;
		private StoredProcedureParameterCollection parameters;

		internal StoredProcedure(Sql2005Procedure p, Database db) : base(db, p)
		{
			scripterProcedure = p;
		}

		public int ID
		{
			get { return scripterProcedure.Id; }
		}

		public bool IsSystemObject
		{
			get { return scripterProcedure.IsSystemObject; }
		}

		public StoredProcedureParameterCollection Parameters
		{
			get { return parameters ?? (parameters = new StoredProcedureParameterCollection(this)); }
		}

		public string TextBody
		{
			get { return SmoStoredProcedure.TextBody; }
		}

		public string TextHeader
		{
			get { return SmoStoredProcedure.TextHeader; }
		}

		internal Sql2005Procedure ScripterProcedure
		{
			get { return scripterProcedure; }
		}

		internal Microsoft.SqlServer.Management.Smo.StoredProcedure SmoStoredProcedure
		{
			// The SMO procedure is looked up by Name and Schema and cached. If the lookup returns
			// null, the next call looks it up again, because ?? only stores a non-null result.
			get { return smoProcedure ?? (smoProcedure = Database.SmoDatabase.StoredProcedures[Name, Schema]); }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.StoredProcedure; }
		}

		/// <summary>
		/// The procedure's definition.
		/// </summary>
		public string Script()
		{
			string sql;
			// ScriptCreate fills sql through its out parameter, and that text is returned
			// unchanged.
			scripterProcedure.ScriptCreate(out sql);
			return sql;
		}
	}
}
