/*
 * Wraps one function from the scripting metadata, with the same split as procedures: ID, the
 * system flag and the script come from the metadata, while the text header and body come from the
 * SMO function with the same name and schema. Columns, checks and parameters are each built on
 * first access and kept. The two collection classes below build their members from the metadata:
 * the database's non-system functions, and one function's parameters.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a user-defined function; a table-valued one also has the columns it returns.
	/// </summary>
	public sealed class UserDefinedFunction : SchemaSqlObject, SqlMetaData.IScriptable
	{
		private readonly Sql2005Function scripterFunction;
		private Microsoft.SqlServer.Management.Smo.UserDefinedFunction smoFunction;
		private UserDefinedFunctionParameterCollection parameters;
		private ColumnCollection columns;
		private CheckCollection checks;

		internal UserDefinedFunction(Sql2005Function f, Database db) : base(db, f)
		{
			scripterFunction = f;
		}

		public CheckCollection Checks
		{
			// The check collection is built from this function the first time it is read, and the
			// same instance is returned afterwards.
			get { return checks ?? (checks = new CheckCollection(this)); }
		}

		public ColumnCollection Columns
		{
			// Columns are built from the metadata function's Columns together with this function
			// and its database. The field caches the collection, so later changes to the metadata
			// are not seen.
			get { return columns ?? (columns = new ColumnCollection(scripterFunction.Columns, this, Database)); }
		}

		public int ID
		{
			get { return scripterFunction.Id; }
		}

		public bool IsSystemObject
		{
			get { return scripterFunction.IsSystemObject; }
		}

		public UserDefinedFunctionParameterCollection Parameters
		{
			get { return parameters ?? (parameters = new UserDefinedFunctionParameterCollection(this)); }
		}

		public string TextBody
		{
			get { return SmoUserDefinedFunction.TextBody; }
		}

		public string TextHeader
		{
			get { return SmoUserDefinedFunction.TextHeader; }
		}

		internal Sql2005Function ScripterFunction
		{
			get { return scripterFunction; }
		}

		internal Microsoft.SqlServer.Management.Smo.UserDefinedFunction SmoUserDefinedFunction
		{
			// The lookup is by Name and Schema, so two functions with the same name in different
			// schemas resolve separately; a null result is not cached.
			get { return smoFunction ?? (smoFunction = Database.SmoDatabase.UserDefinedFunctions[Name, Schema]); }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.UserDefinedFunction; }
		}

		public string Script()
		{
			string sql;
			scripterFunction.ScriptCreate(out sql);
			return sql;
		}
	}

	/// <summary>
	/// The user-defined functions of a database.
	/// </summary>
	public sealed class UserDefinedFunctionCollection : SqlObjectsBase<UserDefinedFunction>
	{
		private UserDefinedFunction current;

		internal UserDefinedFunctionCollection(Database aDatabase)
		{
			// System functions are dropped here, so the collection holds only the database's own
			// functions, in the order the scripter lists them.
			foreach (Sql2005Function f in aDatabase.Scripter.Functions)
				if (!f.IsSystemObject)
					Add(new UserDefinedFunction(f, aDatabase));
		}

		public UserDefinedFunction ActiveUserDefinedFunction
		{
			get { return current; }
			// A plain slot for the caller's current selection; nothing checks that the value
			// belongs to this collection.
			set { current = value; }
		}
	}

	/// <summary>
	/// The parameters of a user-defined function.
	/// </summary>
	public sealed class UserDefinedFunctionParameterCollection : SqlObjectsBase<Parameter>
	{
		private Parameter current;

		internal UserDefinedFunctionParameterCollection(UserDefinedFunction function)
		{
			// One Parameter per metadata parameter, in the order the metadata function lists them,
			// each tied to this function and its database.
			foreach (Sql2005Parameter p in function.ScripterFunction.Parameters)
				Add(new Parameter(p, function, function.Database));
		}

		public Parameter ActiveParameter
		{
			get { return current; }
			set { current = value; }
		}
	}
}
