using System.Text;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Base of the database objects that belong to a schema (tables, views, procedures, types...).
	/// </summary>
	public abstract class SchemaSqlObject : DatabaseSubObject
	{
		internal readonly ISql2005SchemaScopedObject scripterSqlObject;

		internal SchemaSqlObject(Database db, ISql2005SchemaScopedObject obj) : base(db, obj)
		{
			scripterSqlObject = obj;
		}

		/// <summary>
		/// The name of the schema that owns the object.
		/// </summary>
		public string Schema
		{
			get { return scripterSqlObject.SchemaName; }
		}

		/// <summary>
		/// Keyed by the schema-qualified name, so equal names in different schemas stay distinct.
		/// </summary>
		internal override string Key
		{
			get { return QualifiedName; }
		}

		/// <summary>
		/// The name with its schema; the default schema dbo only with
		/// Enforce.UseDefaultSchemaQualification.
		/// </summary>
		internal override void GetDisplayName(StringBuilder sb)
		{
			if (SqlMetaData.Enforce.UseDefaultSchemaQualification || Schema != "dbo")
			{
				MakeIdentifier(sb, Schema);
				sb.Append('.');
			}
			base.GetDisplayName(sb);
		}
	}
}
