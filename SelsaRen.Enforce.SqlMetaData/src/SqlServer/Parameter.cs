using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// A parameter of a stored procedure or of a user-defined function.
	/// </summary>
	public sealed class Parameter : DatabaseSubObject
	{
		private readonly Sql2005Parameter scripterParameter;
		private readonly SchemaSqlObject owner;
		private DataType dataType;

		internal Parameter(Sql2005Parameter p, SchemaSqlObject anOwner, Database db) : base(db, p)
		{
			scripterParameter = p;
			owner = anOwner;
		}

		public DataType DataType
		{
			get { return dataType ?? (dataType = new DataType(scripterParameter, Database)); }
		}

		/// <summary>
		/// The procedure or function the parameter belongs to.
		/// </summary>
		public SchemaSqlObject Parent
		{
			get { return owner; }
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get { return owner; }
		}

		/// <summary>
		/// StoredProcedureParameter or UserDefinedFunctionParameter, after the owner.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get { return owner is StoredProcedure ? SqlObjectTypeScope.StoredProcedureParameter : SqlObjectTypeScope.UserDefinedFunctionParameter; }
		}
	}
}
